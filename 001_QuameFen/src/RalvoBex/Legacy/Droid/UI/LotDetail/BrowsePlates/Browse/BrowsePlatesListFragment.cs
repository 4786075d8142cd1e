/*
 * Adds app-specific navigation to the shared plates list. Tapping a plate stores its number and
 * state in the check-plate cache and opens the result screen. The add action resets the
 * violation-add service and records where to return before naming the LPR add activity. The
 * intents carry no extras, so these values travel only through the ICacheService resolved from
 * TinyIoC.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using RalvoBex.Legacy.Droid.Services.Cache;
using RalvoBex.Legacy.Droid.Services.ViolationAdd;
using RalvoBex.Legacy.Droid.UI.LotDetail.BrowsePlates.Result;
using RalvoBex.Legacy.Droid.UI.LotDetail.Violations;
using QuameFen.Shared.Core.Database.RalvoBex.LicensePlates;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.BrowsePlates.Browse;
using TinyIoC;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.BrowsePlates.Browse
{
    public class BrowsePlatesListFragment : RangerBrowsePlatesListFragment
    {
        public override void UfInitializeForm(View view, Bundle savedInstanceState)
        {
            base.UfInitializeForm(view, savedInstanceState);

            var oListView = View.FindViewById<ListView>(Resource.Id.ListView_Plates);

            // Without a ListView_Plates view in the layout, no click handler is attached and taps
            // do nothing here.
            if (oListView == null) return;

            oListView.ItemClick += async (sender, e) =>
            {
                // Taps that EventLimiter reports as too soon after a previous one on this list are
                // ignored.
                if (EventLimiter.IsEventTooSoon(oListView)) return;

                // The cast requires the list's adapter to be a BrowsePlatesListAdapter; any other
                // adapter type throws here. The tapped position is then used directly as an index
                // into AdapterData.
                var oAdapter = ((RangerBrowsePlatesListFragment.BrowsePlatesListAdapter)oListView.Adapter);

                var oLicensePlate = oAdapter.AdapterData[e.Position];

                if (oLicensePlate == null) return;

                HideKeyboard();

                var oCacheService = TinyIoCContainer.Current.Resolve<ICacheService>();

                // Both overrides are written before StartActivity, so they are already in the
                // cache when the result screen is launched.
                oCacheService.CheckPlateCache.OverrideLicenseNumber = oLicensePlate.License;
                oCacheService.CheckPlateCache.OverrideLicenseState = oLicensePlate.LicenseState;

                var oIntent = new Intent(Activity, typeof(BrowsePlatesResultActivity));

                StartActivity(oIntent);
            };
        }

        /// <summary>
        /// Resets the violation-add service (the ?. skips this if resolution yields null) and
        /// stores the hosting activity's type as ReturnActivity before returning
        /// ViolationLprAddActivity.
        /// </summary>
        protected override System.Type GetAddActivity()
        {
            var oViolationAddService = TinyIoC.TinyIoCContainer.Current.Resolve<IViolationAddService>();
            oViolationAddService?.ResetEverything();

            var oCacheService = TinyIoC.TinyIoCContainer.Current.Resolve<ICacheService>();
            oCacheService.ViolationAddCache.ReturnActivity = Activity.GetType();

            return typeof(ViolationLprAddActivity);
        }
    }
}
