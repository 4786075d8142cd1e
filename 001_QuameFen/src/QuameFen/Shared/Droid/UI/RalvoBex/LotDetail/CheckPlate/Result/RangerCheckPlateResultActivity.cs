/*
 * Defines a screen activity whose four lifecycle overrides only write a trace line naming the
 * activity and the step, so it sets up, loads, pauses and releases nothing of its own.
 */
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;
using Android.Views;
using Android.Widget;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.CheckPlate.Result
{
    public class RangerCheckPlateResultActivity : BaseFragmentActivity
    {
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[RangerCheckPlateResultActivity:UfInitializeScreen]");
        }

        /// <summary>
        /// Nothing is awaited here, so the returned task completes as soon as the trace line is
        /// written.
        /// </summary>
        public override async Task UfPopulateScreen()
        {
            Logger.Trace("[RangerCheckPlateResultActivity:UfPopulateScreen]");
        }

        public override void UfPauseScreen()
        {
            Logger.Trace("[RangerCheckPlateResultActivity:UfPauseScreen]");
        }

        public override void UfCleanupScreen()
        {
            Logger.Trace("[RangerCheckPlateResultActivity:UfCleanupScreen]");
        }
    }
}
