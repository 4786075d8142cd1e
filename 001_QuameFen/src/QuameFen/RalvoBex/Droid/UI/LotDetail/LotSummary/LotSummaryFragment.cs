/*
 * Supplies the lot-summary fragment that the lot detail category screen creates. It adds nothing
 * beyond a constructor trace to RangerLotSummaryFragment.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotSummary;
using BririDex.Shared.Core.Diagnostics;
using Xamarin.Essentials;

namespace QuameFen.RalvoBex.Droid.UI.LotDetail.LotSummary
{
    public class LotSummaryFragment : RangerLotSummaryFragment
    {
        public LotSummaryFragment()
        {
            Logger.Trace("[LotSummaryFragment:LotSummaryFragment]");
        }
    }
}
