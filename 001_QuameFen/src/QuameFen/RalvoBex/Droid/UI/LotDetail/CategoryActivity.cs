/*
 * Declares the Android activity for the lot detail category screen. It inherits all behaviour from
 * RangerCategoryActivity and handles rotation and screen-size changes itself rather than being
 * recreated.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail;

namespace QuameFen.RalvoBex.Droid.UI.LotDetail
{
    [Activity(Label = "@string/ranger_pp_lotdetail_category_activity_title"
              , WindowSoftInputMode = SoftInput.AdjustResize
              , ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class CategoryActivity : RangerCategoryActivity
    {
        public CategoryActivity()
        {
            Logger.Trace("[CategoryActivity:CategoryActivity] RalvoBex");
        }
    }
}
