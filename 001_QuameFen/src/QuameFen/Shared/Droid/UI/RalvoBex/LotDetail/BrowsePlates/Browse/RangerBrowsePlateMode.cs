/*
 * Enum of three modes; Unknown comes first, so it is the default value of an unset field.
 */
using Android.OS;
using QuameFen.Shared;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListActivePermitsByLot;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.BrowsePlates.Browse
{
  public enum RangerBrowsePlateMode
  {
    Unknown,
    Normal,
    CappedUsage
  }
}
