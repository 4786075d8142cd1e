/*
 * Declares the category screen of the lot detail flow. It adds nothing to the shared
 * RangerCategoryActivity behaviour except the activity declaration and a trace line in the
 * constructor.
 */
using Android.App;
using Android.Content.PM;
using BririDex.Shared.Core.Diagnostics;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail;

namespace RalvoBex.Legacy.Droid.UI.LotDetail
{
    /// <summary>
    /// Listing ScreenSize and Orientation in ConfigurationChanges makes Android hand rotation to
    /// the activity instead of destroying and recreating it.
    /// </summary>
    [Activity(Label = "@string/ranger_pp_lotdetail_category_activity_title", WindowSoftInputMode = Android.Views.SoftInput.AdjustResize, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class CategoryActivity : RangerCategoryActivity
    {
        public CategoryActivity() : base()
        {
            Logger.Trace("[CategoryActivity:CategoryActivity] RalvoBex");
        }
    }
}
