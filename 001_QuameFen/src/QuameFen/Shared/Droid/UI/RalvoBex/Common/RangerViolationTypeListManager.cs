/*
 * Fills an Android spinner with violation types fetched once from ViolationModel, optionally
 * headed by a placeholder entry, and preselects the entry whose ID matches a given type. Populate
 * loads the list into the inherited Data and works out the selection index. It then hooks the
 * selection handler and hands adapter creation and selection to the UI thread. The nested adapter
 * shows each row's description and shades rows by the type's Blocks flag, and the selection
 * handler resets the chosen view's background to white.
 */
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;
using BririDex.Shared.Droid.UI.Lists;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace QuameFen.Shared.Droid.UI.RalvoBex.Common
{
    public class RangerViolationTypeListManager : BaseSpinnerManager<ViolationType>
    {
        protected const String MASTER_BLANK_SELECTION = " <Violation Type> ";
        public const int INVALID_ID = 0;

        protected bool m_bIncludeBlank = false;

        public RangerViolationTypeListManager(AndroidX.Fragment.App.FragmentActivity oActivity, Spinner oMainSpinner, bool bIncludeBlank) : base(oActivity, oMainSpinner)
        {

            Logger.Trace("[RangerViolationTypeListManager:RangerViolationTypeListManager]");
            m_bIncludeBlank = bIncludeBlank;
        }

        /// <summary>
        /// Returns true only when this call loaded the list. When Data is already set, nothing is
        /// fetched, no handler is attached and false is returned. True does not mean the adapter is
        /// in place yet, since that work is posted to the UI thread.
        /// </summary>
        public override async Task<bool> Populate(ViolationType oMatch)
        {
            bool bSuccess = false;

            Logger.Trace("[RangerViolationTypeListManager:Populate]");

            if (this.Data == null)
            {
                ViolationModel oModel = new ViolationModel();
                this.Data = await oModel.GetViolationTypes();

                // A null result from the model becomes an empty list, so the insert, Count and
                // FindIndex below still work.
                if (this.Data == null)
                {
                    this.Data = new List<ViolationType>();
                }
                if (m_bIncludeBlank)
                {
                    ViolationType oBlankItem = new ViolationType()
                    {
                        Description = MASTER_BLANK_SELECTION,
                        ViolationTypeID = RangerViolationTypeListManager.INVALID_ID,
                        ReadyNow = false
                    };

                    // Inserting at 0 shifts every fetched type down one position, so a type at
                    // model position 2 ends up at spinner position 3.
                    this.Data.Insert(0, oBlankItem);
                }
                Logger.Trace("[RangerViolationTypeListManager:Populate] m_oMasterDataList.Count=" + this.Data.Count.ToString());


                int iSelected = 0;
                if (oMatch != null)
                {
                    // Matches by ID, not by reference. FindIndex gives -1 when nothing matches,
                    // which leaves iSelected at 0, the first row.
                    int iMatch = this.Data.FindIndex(v => v.ViolationTypeID == oMatch.ViolationTypeID);
                    Logger.Trace("[RangerViolationTypeListManager:Populate] iMatch=" + iMatch.ToString());
                    if (iMatch >= 0)
                    {
                        iSelected = iMatch;
                    }
                }

                Spinner.ItemSelected += this.Spinner_ItemSelected;

                // Setting the adapter and selection touches views, so it runs on the UI thread.
                // The lambda reads Data and iSelected as they stand when it runs.
                this.Activity.RunOnUiThread(() =>
                {
                    Logger.Trace("[RangerViolationTypeListManager:Populate] Upadate the UI");

                    ViolationTypeAdapter oAdapter = new ViolationTypeAdapter() { AdapterData = Data, AdapterContext = this.Activity };
                    this.Spinner.Adapter = oAdapter;

                    // Position 0 is skipped because a freshly set adapter already shows its first
                    // row. For example, a match at index 3 calls SetSelection(3).
                    if (iSelected > 0)
                    {
                        this.Spinner.SetSelection(iSelected);
                    }
                });

                bSuccess = true;
            }

            Logger.Trace("[RangerViolationTypeListManager:Populate] Done");
            return bSuccess;
        }

        private void Spinner_ItemSelected(object sender, AdapterView.ItemSelectedEventArgs e)
        {
            Android.Views.View oView = e?.View;
            oView?.SetBackgroundResource(Resource.Color.white);
        }

        protected class ViolationTypeAdapter : BaseListCollectionAdapter<ViolationType>
        {
            public override int GetItemViewType(int position)
            {
                return Resource.Layout.listview_row_ViolationType;
            }

            public override Android.Views.View PopulateView(int iPosition, Android.Views.View oView, Android.Views.ViewGroup parent)
            {
                Logger.Trace("[RangerViolationTypeListManager:ViolationTypeAdapter:PopulateView] m_oItems[iPosition]=" + StringUtilities.ForceString(this[iPosition]));

                TextView oViolationTypeTextView = oView.FindViewById<TextView>(Resource.Id.violationType_tv);

                if (oViolationTypeTextView != null)
                {
                    ViolationType oViolationType = this[iPosition];
                    string sViolationTypeValue = (oViolationType == null ? "" : StringUtilities.ForceString(oViolationType.Description));
                    oViolationTypeTextView.Text = sViolationTypeValue;

                    // Types whose Blocks flag is false get an aliceblue background, while blocking
                    // types and null items get white. Both branches set a color so a reused row
                    // view does not keep an earlier one.
                    if (oViolationType != null && !oViolationType.Blocks)
                    {
                        oViolationTypeTextView.SetBackgroundResource(Resource.Color.aliceblue);
                    }
                    else
                    {
                        oViolationTypeTextView.SetBackgroundResource(Resource.Color.white);
                    }

                }

                return oView;
            }
        }
    }
}
