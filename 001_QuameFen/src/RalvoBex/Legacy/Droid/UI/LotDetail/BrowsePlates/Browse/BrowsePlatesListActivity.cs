/*
 * Registers the browse-plates list screen with Android. It takes all of its behavior from
 * RangerBrowsePlatesListActivity and adds only the title, keyboard and rotation settings.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;
using Android.Widget;
using RalvoBex.Legacy.Droid.Services.Cache;
using RalvoBex.Legacy.Droid.Services.ViolationAdd;
using RalvoBex.Legacy.Droid.UI.LotDetail.BrowsePlates.Result;
using RalvoBex.Legacy.Droid.UI.LotDetail.Violations;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.BrowsePlates.Browse;
using TinyIoC;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.BrowsePlates.Browse
{
    /// <summary>
    /// Listing Orientation and ScreenSize makes Android hand rotations to the running activity
    /// instead of recreating it. AdjustResize shrinks the window while the soft keyboard is open.
    /// </summary>
    [Activity(
     Label = "@string/ranger_pp_lotdetail_browseplates_browse_activity_title",
     WindowSoftInputMode = SoftInput.AdjustResize,
     ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize)]
    public class BrowsePlatesListActivity : RangerBrowsePlatesListActivity
    {

    }
}
