/*
 * Declares the Android activity for the violation detail category screen, which the lot detail
 * violation list opens. All behaviour comes from the shared RangerCategoryActivity, and the
 * activity handles rotation and screen-size changes itself.
 */
using Android.App;
using Android.Content.PM;
using Android.Views;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail;

namespace QuameFen.RalvoBex.Droid.UI.ViolationDetail
{
    [Activity(Label = "@string/ranger_pp_violationdetail_category_activity_title"
              , WindowSoftInputMode = SoftInput.AdjustResize
              , ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class CategoryActivity : RangerCategoryActivity
    {
        public CategoryActivity()
        {
            Logger.Trace("[CategoryActivity:CategoryActivity] RalvoBex - Vehicle Detail");
        }
    }
}
