using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI.Lists;
using QuameFen.Shared.Core.Database.VehicleMakesModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using TinyIoC;

namespace QuameFen.Shared.Droid.UI.Common
{
    /// <summary>
    /// Fills a make spinner (master) and a model spinner (detail) from the stored vehicle makes
    /// and models; choosing a make reloads the models of that make. Each list starts with a blank
    /// entry, and a make or model given to Populate that is not stored is added so it stays chosen.
    /// </summary>
    public class RangerVehicleMakeModelListManager
    {
        protected const String MASTER_BLANK_SELECTION = " <Make> ";
        protected const String DETAIL_BLANK_SELECTION = " <Model> ";

        protected AndroidX.Fragment.App.FragmentActivity Activity { get; set; }
        protected Spinner MasterSpinner { get; set; }
        protected Spinner DetailSpinner { get; set; }

        protected List<String> MasterData { get; set; }
        protected List<String> DetailData { get; set; }

        /// <summary>
        /// The make whose models the detail spinner holds.
        /// </summary>
        protected String DetailMake { get; set; }

        /// <summary>
        /// The make and model given to Populate: choosing that make again chooses that model again.
        /// </summary>
        protected String GivenMake { get; set; }
        protected String GivenModel { get; set; }

        public RangerVehicleMakeModelListManager(AndroidX.Fragment.App.FragmentActivity oActivity, Spinner oMasterSpinner, Spinner oDetailSpinner)
        {
            Logger.Trace("[RangerVehicleMakeModelListManager:RangerVehicleMakeModelListManager]");

            this.Activity = oActivity;
            this.MasterSpinner = oMasterSpinner;
            this.DetailSpinner = oDetailSpinner;
        }

        /// <summary>
        /// Loads the makes once, selects sMake and then loads its models, selecting sModel. A
        /// second call changes nothing and returns false.
        /// </summary>
        public async Task<bool> Populate(String sMake, String sModel)
        {
            Logger.Trace("[RangerVehicleMakeModelListManager:Populate] sMake=" + sMake + " sModel=" + sModel);

            if (this.MasterData != null)
            {
                return false;
            }

            this.GivenMake = sMake;
            this.GivenModel = sModel;
            List<String> oMakes = await TinyIoCContainer.Current.Resolve<VehicleMakeModelDataModel>().QueryMakes();
            this.MasterData = WithBlankAndMatch(oMakes, sMake);

            int iSelected = Math.Max(0, this.MasterData.IndexOf(sMake ?? ""));
            Logger.Trace("[RangerVehicleMakeModelListManager:Populate] MasterData.Count=" + this.MasterData.Count.ToString() + " iSelected=" + iSelected.ToString());

            // The models of the chosen make are loaded before the spinners are shown, so the form
            // can be read at once.
            await LoadDetail(this.MasterData[iSelected], iSelected > 0 ? sModel : "");

            this.MasterSpinner.ItemSelected += this.MasterSpinner_ItemSelected;

            this.Activity.RunOnUiThread(() =>
            {
                this.MasterSpinner.Adapter = new MakeModelAdapter { AdapterData = this.MasterData, AdapterContext = this.Activity, Blank = MASTER_BLANK_SELECTION };
                if (iSelected > 0)
                {
                    this.MasterSpinner.SetSelection(iSelected);
                }
            });

            return true;
        }

        /// <summary>
        /// The chosen make, or "" for the blank entry.
        /// </summary>
        public String GetMasterSelected()
        {
            return GetSelected(this.MasterSpinner, this.MasterData);
        }

        /// <summary>
        /// The chosen model, or "" for the blank entry.
        /// </summary>
        public String GetDetailSelected()
        {
            return GetSelected(this.DetailSpinner, this.DetailData);
        }

        protected static String GetSelected(Spinner oSpinner, List<String> oData)
        {
            int iPosition = oSpinner?.SelectedItemPosition ?? -1;
            return (oData != null && iPosition >= 0 && iPosition < oData.Count) ? oData[iPosition] : "";
        }

        protected static List<String> WithBlankAndMatch(List<String> oItems, String sMatch)
        {
            List<String> oData = new List<String> { "" };
            oData.AddRange(oItems ?? new List<String>());
            if (!String.IsNullOrEmpty(sMatch) && !oData.Contains(sMatch))
            {
                oData.Add(sMatch);
            }
            return oData;
        }

        protected async Task LoadDetail(String sMake, String sModel)
        {
            List<String> oModels = String.IsNullOrEmpty(sMake) ? new List<String>() : await TinyIoCContainer.Current.Resolve<VehicleMakeModelDataModel>().QueryModels(sMake);
            List<String> oData = WithBlankAndMatch(oModels, sModel);
            int iSelected = Math.Max(0, oData.IndexOf(sModel ?? ""));
            Logger.Trace("[RangerVehicleMakeModelListManager:LoadDetail] sMake=" + sMake + " DetailData.Count=" + oData.Count.ToString());

            this.DetailData = oData;
            this.DetailMake = sMake;
            this.Activity.RunOnUiThread(() =>
            {
                this.DetailSpinner.Adapter = new MakeModelAdapter { AdapterData = oData, AdapterContext = this.Activity, Blank = DETAIL_BLANK_SELECTION };
                if (iSelected > 0)
                {
                    this.DetailSpinner.SetSelection(iSelected);
                }
            });
        }

        private async void MasterSpinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            String sMake = GetMasterSelected();
            Logger.Trace("[RangerVehicleMakeModelListManager:MasterSpinner_ItemSelected] sMake=" + sMake);

            // Another make brings its own models, none chosen but the given model of the given make.
            if (sMake != this.DetailMake)
            {
                await LoadDetail(sMake, sMake == this.GivenMake ? this.GivenModel : "");
            }
        }

        protected class MakeModelAdapter : BaseListCollectionAdapter<String>
        {
            public String Blank { get; set; }

            public override int GetItemViewType(int position)
            {
                return Resource.Layout.SimpleSpinnerCustomBackground;
            }

            public override View PopulateView(int iPosition, View oView, ViewGroup parent)
            {
                TextView oTextView = oView.FindViewById<TextView>(Resource.Id.simple_spinner_custom_background_text);
                if (oTextView != null)
                {
                    String sItem = this[iPosition];
                    oTextView.Text = String.IsNullOrEmpty(sItem) ? this.Blank : sItem;
                }
                return oView;
            }
        }
    }
}
