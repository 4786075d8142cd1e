/*
 * Loads the plate-browsing list layout as an activity screen; populating, pausing and cleaning up
 * the screen do nothing.
 */
using Android.Graphics;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Preferences;
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Droid.UI.Common;
using System.Threading.Tasks;
using TinyIoC;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.BrowsePlates.Browse
{
    public class RangerBrowsePlatesListActivity : BaseFragmentActivity
    {
		public override void UfInitializeScreen(Bundle oBundle)
		{
			// Only the layout is set here: no views are looked up or filled, so the list shows
			// whatever the layout itself defines.
			this.SetContentView(QuameFen.Shared.Droid.Resource.Layout.ralvobex_lotdetail_browseplates_listview);
		}

		public override async Task UfPopulateScreen()
		{
		}

		public override void UfPauseScreen() { }

		public override void UfCleanupScreen() { }
	}
}
