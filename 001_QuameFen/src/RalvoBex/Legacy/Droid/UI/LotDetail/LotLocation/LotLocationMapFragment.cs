/*
 * Uses the shared lot-location map fragment unchanged and adds no behavior.
 */
using Android.Views;
using QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.LotLocation;

namespace RalvoBex.Legacy.Droid.UI.LotDetail.LotLocation
{
    public class LotLocationMapFragment : RangerLotLocationMapFragment
    {
    }
}
