using BririDex.Shared.Core.UI.ViewCoordination;

namespace BririDex.Shared.Droid.UI.ViewCoordination
{
    /// <summary>
    /// Allows or blocks leaving a screen through Back and the action bar's Up button.
    /// </summary>
    public class AndroidNavigation : IPlatformNavigation
    {
        public BaseFragmentActivity Activity { get; set; }

        public bool EnableBackwardkNavigation(bool bEnabled)
        {
            var oActivity = Activity;
            if (oActivity == null)
            {
                return false;
            }

            oActivity.BackwardNavigationEnabled = bEnabled;
            oActivity.RunOnUiThread(() => oActivity.ActionBar?.SetDisplayHomeAsUpEnabled(bEnabled));
            return true;
        }
    }
}
