/*
 * Shows a read-only summary of one lot. UfPrepareForm inflates the layout, and UfPopulateForm
 * fetches the lot from PropertyModel and writes its fields into text views. Boolean flags are
 * shown as YES or NO, and the parking garage line also carries the formatted height. The driving
 * directions button gets a listener that keeps the lot's coordinates and opens navigation to them
 * when clicked. When no lot comes back, the fields keep whatever the layout defines and only a
 * trace is written.
 */
using Android.Views;
using Android.Widget;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.DeviceServices;
using BririDex.Shared.Droid.UI;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using System;
using System.Threading.Tasks;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotSummary
{
    public class RangerLotSummaryFragment : BaseFragment
    {
        public RangerLotSummaryFragment() : base()
        {
            Logger.Trace("[RangerLotSummaryFragment:RangerLotSummaryFragment]");
        }

        public override View UfPrepareForm(LayoutInflater oInflater, ViewGroup oContainer, Android.OS.Bundle oBundle)
        {
            Logger.Trace("[RangerLotSummaryFragment:UfPrepareForm]");
            return oInflater.Inflate(Resource.Layout.fragment_lot_summary, oContainer, false);
        }

        public override void UfInitializeForm(View view, Android.OS.Bundle savedInstanceState)
        {
            Logger.Trace("[RangerLotSummaryFragment:UfInitializeForm]");
        }

        public override async Task UfPopulateForm()
        {
            Logger.Trace("[RangerLotSummaryFragment:UfPopulateForm]");
            PropertyModel oModel = new PropertyModel();
            // A null lot skips every field and leaves the button without this listener.
            Lot oItem = await oModel.GetLot();

            if (oItem != null)
            {
                SetTextViewValue(Resource.Id.lotID_tv, oItem.CompanyLotID.ToString(), false);
                SetTextViewValue(Resource.Id.company_tv, oItem.CorporationName, false);
                SetTextViewValue(Resource.Id.businessUnit_tv, oItem.BusinessUnitName, false);
                SetTextViewValue(Resource.Id.lotName_tv, oItem.Name, false);
                SetTextViewValue(Resource.Id.address_tv, oItem.PhysicalAddress, false);
                SetTextViewValue(Resource.Id.notes_tv, oItem.Notes, false);
                // With the garage flag set this gives "YES  (Height: ", with two spaces, then the
                // result of GetFormattedParkingGarageHeight() and a closing parenthesis. With the
                // flag clear it gives just "NO".
                SetTextViewValue(Resource.Id.parkingGarage_tv, (oItem.ParkingGarageFlag ? ("YES  (Height: " + oItem.GetFormattedParkingGarageHeight() + ")") : "NO"), false);
                SetTextViewValue(Resource.Id.permitsRequired_tv, (oItem.PermitsRequiredFlag ? "YES" : "NO"), false);
                SetTextViewValue(Resource.Id.security_tv, (oItem.LotSecurityFlag ? "YES" : "NO"), false);
                SetTextViewValue(Resource.Id.cameras_tv, (oItem.CamerasFlag ? "YES" : "NO"), false);
                SetTextViewValue(Resource.Id.guarded_tv, (oItem.GuardedFlag ? "YES" : "NO"), false);
                SetTextViewValue(Resource.Id.gated_tv, (oItem.GatedFlag ? "YES" : "NO"), false);
                SetTextViewValue(Resource.Id.gateCode_tv, oItem.GateCode, false);
                SetTextViewValue(Resource.Id.otherSecurity_tv, (oItem.OtherSecurityFlag ? "YES" : "NO"), false);

                Button oDrivingDirectionButton = View.FindViewById<Button>(Resource.Id.drivingDirection_b);

                if (oDrivingDirectionButton != null)
                {
                    // The coordinates are copied into the listener at populate time, so a later
                    // click uses these values and not the lot's current ones.
                    oDrivingDirectionButton.SetOnClickListener(new DrivingDirectionListener()
                    {
                        Latitude = oItem.PhysicalLatitude,
                        Longitude = oItem.PhysicalLongitude
                    });
                }
            }
            else
            {
                Logger.Trace("[RangerLotSummaryFragment:UfPopulateForm] Lot is NULL");
            }
        }

        /// <summary>
        /// Implements the Java click interface, so it derives from Java.Lang.Object, as Android
        /// bindings require for objects that Java calls back.
        /// </summary>
        protected class DrivingDirectionListener : Java.Lang.Object, View.IOnClickListener
        {
            public double? Latitude { get; set; } = null;
            public double? Longitude { get; set; } = null;
            public void OnClick(View v)
            {
                Logger.Trace("[RangerLotSummaryFragment:DrivingDirectionListener:OnClick]");

                // Navigation starts only when both coordinates have values, and if either is null
                // the click does nothing. Both values reach ShowNavigation as strings produced by
                // double.ToString().
                if (Latitude != null)
                {
                    if (Longitude != null)
                    {
                        MapManager oMap = new MapManager();
                        oMap.ShowNavigation(Latitude.Value.ToString(), Longitude.Value.ToString());
                    }
                }
            }
        }
    }
}
