/*
 * Activity whose four screen hooks do nothing beyond writing a trace entry. Unlike the
 * assigned-spaces activity, it sets no content view when the screen is initialized.
 */
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using BririDex.Shared.Droid.UI;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.CheckPlate.Entry
{
    public class RangerCheckPlateEntryActivity : BaseFragmentActivity
    {
        #region Implemented Abstract Methods
        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace();
        }
        public override async Task UfPopulateScreen()
        {
            Logger.Trace();
        }
        public override void UfPauseScreen()
        {
            Logger.Trace();
        }
        public override void UfCleanupScreen()
        {
            Logger.Trace();
        }
        #endregion Implemented Abstract Methods
    }
}
