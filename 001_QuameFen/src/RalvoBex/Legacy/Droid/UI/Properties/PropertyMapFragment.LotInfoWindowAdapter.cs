/*
 * Builds the inner view of the info window for a tapped lot marker: the lot name, one line of
 * waiting-violation and opportunity counts with singular or plural labels, and the lot's first
 * address line. The lot is not taken from the marker argument or the marker dictionary. It is read
 * from the Selected item of the fragment's static ClusterItemClickListener, which UpdateMap
 * creates and registers as the cluster item click listener before it installs this adapter. The
 * counts come from the summary's live values when it is assigned, and from the lot's stored
 * summary counts otherwise.
 */
using System.Collections.Generic;
using Android.Content;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Views;
using Android.Widget;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

namespace RalvoBex.Legacy.Droid.UI.Properties
{
    public partial class PropertyMapFragment
    {
        public class LotInfoWindowAdapter : Java.Lang.Object, GoogleMap.IInfoWindowAdapter
        {
            // Properties.
            protected Context AdapterContext { get; set; }
            protected LayoutInflater LayoutInflater { get; set; }
            protected Dictionary<string, ViolationSummary<Lot>> MarkerDictionary { get; set; }

            public LotInfoWindowAdapter(Context oContext, LayoutInflater oInflater, Dictionary<string, ViolationSummary<Lot>> oMarkerDictionary)
            {
                this.AdapterContext = oContext;
                this.LayoutInflater = oInflater;
                this.MarkerDictionary = oMarkerDictionary;
            }

            /// <summary>
            /// Returning null tells the map to draw its default window frame and ask
            /// GetInfoContents for the view inside it.
            /// </summary>
            public View GetInfoWindow(Marker marker)
            {
                return (null);
            }

            public View GetInfoContents(Marker marker)
            {
                // Stays null, so the map shows no contents, when the marker, the selected summary
                // or its lot is null; a text view missing from the layout is skipped, not treated
                // as an error.
                View oInfoWindow = null;
                ViolationSummary<Lot> oLotSummary = null;

                Logger.Trace("[LotInfoWindowAdapter:GetInfoContents]");

                if (marker != null)
                {
                    // ClusterItemClickListener and its Selected item must both be non-null here,
                    // or this line throws; the marker argument only gates entry and does not pick
                    // the lot.
                    oLotSummary = ClusterItemClickListener.Selected.Item;

                    Logger.Trace("[LotInfoWindowAdapter:GetInfoContents] oLot=" + StringUtilities.ForceString(oLotSummary, "NULL!!") );

                    if (oLotSummary != null)
                    {
                        if (oLotSummary.Item != null)
                        {
                            oInfoWindow = this.LayoutInflater.Inflate(Resource.Layout.FragmentGoogleMapInfoLot, null);

                            TextView oLotName = oInfoWindow.FindViewById<TextView>(Resource.Id.FragmentGoogleMapInfoLot_Name);
                            if (oLotName != null)
                            {
                                oLotName.Text = oLotSummary.Item.Name;
                            }

                            TextView oWaitingCount = oInfoWindow.FindViewById<TextView>(Resource.Id.FragmentGoogleMapInfoLot_WaitingCount);
                            if (oWaitingCount != null)
                            {
                                int iWaitingCount = 0;
                                int iOpportunityCount = 0;
                                // Example: an assigned summary with WaitingCount 1 and
                                // OpportunityCount 3 yields "1 " plus the singular waiting label,
                                // then ",  3 " plus the plural opportunity label.
                                if (oLotSummary.Assigned)
                                {
                                    // Use the assigned details (dynamically changed by users).
                                    iWaitingCount = oLotSummary.WaitingCount;
                                    iOpportunityCount = oLotSummary.OpportunityCount;
                                }
                                else
                                {
                                    // Use the pre-calculated values in the lot.
                                    iWaitingCount = (int)oLotSummary.Item.SummaryCountWaiting;
                                    iOpportunityCount = (int)oLotSummary.Item.SummaryCountViolation;
                                }

                                string sWaitingLabel;
                                // Only a count of exactly 1 takes the singular label; 0 and every
                                // other count use the plural one.
                                if (iWaitingCount == 1)
                                {
                                    sWaitingLabel = this.AdapterContext.GetString(Resource.String.general_waiting_violation);
                                }
                                else
                                {
                                    sWaitingLabel = this.AdapterContext.GetString(Resource.String.general_waiting_violations);
                                }

                                string sOpportunityLabel;
                                if (iOpportunityCount == 1)
                                {
                                    sOpportunityLabel = this.AdapterContext.GetString(Resource.String.ranger_list_items_title_opportunity);
                                }
                                else
                                {
                                    sOpportunityLabel = this.AdapterContext.GetString(Resource.String.ranger_list_items_title_opportunities);
                                }

                                oWaitingCount.Text = iWaitingCount.ToString() + " " + sWaitingLabel + ",  " + iOpportunityCount.ToString() + " " + sOpportunityLabel;
                            }

                            // This is the layout's Address1 text view, filled with the lot's
                            // PhysicalAddress1.
                            TextView oPaymentDueAmount = oInfoWindow.FindViewById<TextView>(Resource.Id.FragmentGoogleMapInfoLot_Address1);
                            if (oPaymentDueAmount != null)
                            {
                                oPaymentDueAmount.Text = oLotSummary.Item.PhysicalAddress1;
                            }
                        }
                    }
                }

                return (oInfoWindow);
            }
        }
    }
}
