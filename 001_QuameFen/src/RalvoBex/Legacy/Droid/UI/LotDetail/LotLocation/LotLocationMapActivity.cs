/*
 * Registers the shared lot-location map screen in this app with its title. It adds no behavior,
 * and rotation or screen-size changes do not recreate it.
 */
using Android.App;
using Android.Content.PM;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotLocation;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.LotLocation
{
    [Activity(
        Label = "@string/ranger_pp_lotdetail_lotlocation_activity_title",
        WindowSoftInputMode = Android.Views.SoftInput.AdjustResize,
        ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
    public class LotLocationMapActivity : RangerLotLocationMapActivity
    {
    }
}
