/*
 * Fills an Android spinner with lots fetched through ConfigurationModel.GetLots, optionally
 * putting a placeholder entry at the top, and preselects the lot whose ID matches a given one.
 * Populate loads data only while Data is still null, so later calls return false without fetching
 * again. It builds the list, then hands it to a new LotAdapter on the UI thread. LotAdapter fills
 * each row's description text view and shows an empty string for a null entry.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using Android.Content;
using Android.Net;
using AndroidX.Fragment.App;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Droid.UI.Lists;
using QuameFen.Shared.Core.Models.LotManager;

using OLT = QuameFen.Shared.Core.Models.Types.Lot;
using QuameFen.Shared.Core.Models.Types;
using BririDex.Shared.Core.Utilities;

namespace RalvoBex.Legacy.Droid.UI.Common
{
    public class LotListManager : BaseSpinnerManager<Lot>
    {
        /// <summary>
        /// Placeholder description shown as the first row when the blank entry is requested; the
        /// surrounding spaces are part of the displayed text.
        /// </summary>
        protected const string MASTER_BLANK_SELECTION = " <Lot> ";
        /// <summary>
        /// ID given to the placeholder lot, so callers can tell it apart from a real selection.
        /// </summary>
        public const int INVALID_LOT_ID = 0;

        /// <summary>
        /// Set once by the constructor; decides whether Populate seeds the list with the
        /// placeholder lot before loading.
        /// </summary>
        protected bool m_bIncludeBlank;

        /// <summary>
        /// Binds Lot items to spinner rows that use the ranger_pp_spinner_item layout.
        /// </summary>
        protected class LotAdapter : BaseListCollectionAdapter<OLT>
        {
            /// <summary>
            /// Returns the same layout resource ID for every position, so all rows share one view
            /// type.
            /// </summary>
            public override int GetItemViewType(int position)
            {
                // ** Return the specific layout to inflate, based on Item Type **
                return (Resource.Layout.ranger_pp_spinner_item);
            }

            /// <summary>Populates the view</summary>
            /// <param name="iPosition">row to populate as a view</param>
            /// <param name="oView">view to populate</param>
            /// <param name="parent">parent view group</param>
            public override View PopulateView(int iPosition, View oView, ViewGroup parent)
            {
                Logger.Trace($"[LotListManager:LotAdapter:PopulateView] m_oItems[iPosition]={StringUtilities.ForceString(this[iPosition])}");

                // ** Description **
                TextView oTextView = oView.FindViewById<TextView>(Resource.Id.id_spinner_item_description);
                // If the row layout lacks the description view, the row is returned unchanged.
                if (oTextView != null)
                {
                    Lot lot = this[iPosition];
                    // A null item yields an empty label instead of a null dereference.
                    oTextView.Text = lot != null ? StringUtilities.ForceString(this[iPosition].Description) : "";
                }

                return (oView);
            }
        }

        public LotListManager(FragmentActivity oActivity, Spinner oMainSpinner, bool bIncludeBlank)
            : base(oActivity, oMainSpinner)
        {
            Logger.Trace($"[LotListManager:LotListManager]");

            m_bIncludeBlank = bIncludeBlank;
        }

        /// <summary>
        /// Returns true only on the call that loads Data; when Data is already set, nothing is
        /// fetched again and false is returned. With a null oMatch, the first row stays selected.
        /// </summary>
        public override async Task<bool> Populate(Lot oMatch)
        {
            bool bSuccess = false;
            Logger.Trace($"[LotListManager:Populate]");

            // ** Get the Data **
            if (Data == null)
            {
                ConfigurationModel oWorker = new ConfigurationModel();
                List<Lot> oLots = null;
                // The seed list is passed to GetLots; when bIncludeBlank is false, null is passed
                // instead.
                if (m_bIncludeBlank)
                {
                    oLots = new List<Lot>
                    {
                        new Lot{ Description=MASTER_BLANK_SELECTION, ID=INVALID_LOT_ID }
                    };
                }

                // Data is assigned only after this await completes, so if the fetch throws, Data
                // stays null and a later call can try again.
                List<Lot> oResult = await oWorker.GetLots(oLots);

                Data = oResult;

                Logger.Trace($"[LotListManager:Populate] m_oMasterDataList.Count=" + Data.Count.ToString());
                int iSelected = 0;
                if (oMatch != null)
                {
                    // Matches by ID, not by reference; FindIndex gives -1 when no lot matches,
                    // which leaves the selection at row 0. Example: a placeholder at index 0 and
                    // the matching lot at index 3 selects row 3.
                    int iMatch = Data.FindIndex(lot => lot.ID == oMatch.ID);
                    Logger.Trace($"[LotListManager:Populate] iMatch=" + iMatch.ToString());
                    if (iMatch >= 0)
                    {
                        iSelected = iMatch;
                    }
                }

                // The spinner and its adapter are changed only inside this UI-thread callback,
                // after the await above has finished.
                Activity.RunOnUiThread(() =>
                {
                    Logger.Trace($"[LotListManager:Populate] Upadate the UI");

                    // ** Update list **
                    LotAdapter oAdapter = new LotAdapter { AdapterData = Data, AdapterContext=Activity };
                    Spinner.Adapter = oAdapter;
                    // Index 0 is the spinner's starting position, so only a non-zero match needs
                    // SetSelection.
                    if (iSelected > 0)
                    {
                        Spinner.SetSelection(iSelected);
                    }
                });

                bSuccess = true;
            }

            Logger.Trace($"[LotListManager:Populate] Done");
            return (bSuccess);
        }
    }
}
