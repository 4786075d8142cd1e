/*
 * Activity hosting the check-plate entry step. On initialization it sets the action bar title from
 * resources, falling back to an empty string, and inflates the violation-add layout as its
 * content.
 */
using System;

using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.CheckPlate.Entry;
using TinyIoC;

using QuameFen.Shared.Core.Models.Types;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.CheckPlate.Entry
{
    /// <summary>CheckPlateEntryActivity</summary>
    [Android.App.Activity(
              Label = "@string/ranger_pp_lotdetail_checkplate_entry_activity_title",
              WindowSoftInputMode = SoftInput.AdjustResize,
              ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation )]
    public class CheckPlateEntryActivity : RangerCheckPlateEntryActivity
    {
        public CheckPlateEntryActivity()
            : base()
        {
            Logger.Trace("[CheckPlateEntryActivity:CheckPlateEntryActivity]");
        }

        public override void UfInitializeScreen(Bundle oBundle)
        {
            Logger.Trace("[CheckPlateEntryActivity:UfInitializeScreen]");

            this.ActionBar.Title = (this.Resources.GetString(Resource.String.ranger_pp_lotdetail_checkplate_entry_activity_title) ?? "");

            // Reuses the violation-add layout as this screen's content rather than a layout of its
            // own.
            this.SetContentView(Resource.Layout.ranger_pp_activity_violation_add);
        }
    }
}
