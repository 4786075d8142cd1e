/*
 * Screen for assigning nearby lots, opened from the lot list's action bar menu. UfInitializeScreen
 * sets the action bar title and the content layout; the other lifecycle hooks only log, so what
 * appears comes from the layout alone.
 */
using System;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Droid.UI;

namespace RalvoBex.Legacy.Droid.UI.Lots
{
     /// <summary>
     /// Listing orientation and screen-size changes means Android does not recreate the activity
     /// when the device rotates.
     /// </summary>
     [Activity(Label = "@string/ranger_general_app_name", ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize)]
     public class LotAddNearbyListActivity : BaseFragmentActivity
     {
          public override void UfInitializeScreen(Bundle oBundle)
          {
               Logger.Trace($"[LotAddNearbyListActivity:UfInitializeScreen]");
               this.ActionBar.Title = this.Resources.GetString(Resource.String.actionbar_title_lot_assign);
               this.SetContentView(Resource.Layout.Lots_LotAddNearbyListActivity);
          }

          public override async Task UfPopulateScreen()
          {
               Logger.Trace($"[LotAddNearbyListActivity:UfPopulateScreen]");


          }

          public override void UfPauseScreen()
          {
               Logger.Trace($"[LotAddNearbyListActivity:UfPauseScreen]");
          }

          public override void UfCleanupScreen()
          {
               Logger.Trace($"[LotAddNearbyListActivity:UfCleanupScreen]");
          }
     }
}
