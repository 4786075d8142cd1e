/*
 * Registers the violation-detail category screen as an Android activity. All behavior stays in
 * RangerCategoryActivity; this class adds only a title, rotation and screen-size handling without
 * recreation, resizing for the soft keyboard, and a constructor trace.
 */
using Android.App;
using QuameFen.Shared.Droid.UI.RalvoBex.ViolationDetail;
using BririDex.Shared.Core.Diagnostics;

namespace RalvoBex.Legacy.Droid.UI.ViolationDetail
{
    [Activity(
          Label = "@string/ranger_pp_violationdetail_category_activity_title",
          ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize,
          WindowSoftInputMode = Android.Views.SoftInput.AdjustResize)]
    public class CategoryActivity : RangerCategoryActivity
    {
        public CategoryActivity()
        {
            Logger.Trace($"[CategoryActivity:CategoryActivity] RalvoBex - Vehicle Detail");
        }
    }
}
