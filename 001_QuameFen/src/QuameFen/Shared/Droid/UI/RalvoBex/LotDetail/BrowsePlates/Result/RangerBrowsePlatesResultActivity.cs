/*
 * Declares a fragment activity whose four screen lifecycle overrides all do nothing.
 */
using System.Threading.Tasks;
using Android.App;
using BririDex.Shared.Droid.UI;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.BrowsePlates.Result
{
    public class RangerBrowsePlatesResultActivity : BaseFragmentActivity
    {
        public override void UfInitializeScreen(Android.OS.Bundle oBundle) { }
        public override async Task UfPopulateScreen() { }
        public override void UfPauseScreen() { }
        public override void UfCleanupScreen() { }
    }
}
