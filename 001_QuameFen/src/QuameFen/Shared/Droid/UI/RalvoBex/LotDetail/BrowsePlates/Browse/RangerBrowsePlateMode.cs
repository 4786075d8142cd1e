using Android.OS;
using DDD.Domain.EnforceIt.Book;
using DDD.Domain.EnforceIt.Citation;
using DDD.Domain.EnforceIt.Contact;
using DDD.Domain.EnforceIt.Vehicle;
using QuameFen.Core.UI;
using QuameFen.Shared;
using QuameFen.Shared.Core.ParsePlate;
using QuameFen.Shared.Core.ParsePlate.AssistanceTypes.Viagem;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListActivePermitsByLot;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListSpacesByLotID;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.SearchLotsByName;
using QuameFen.Shared.Domain.Core.Contact;

namespace QuameFen.Shared.Droid.UI.RalvoBex.LotDetail.BrowsePlates.Browse
{
  /// <summary>
  /// How plate browsing treats a lot.
  /// </summary>
  public enum RangerBrowsePlateMode
  {
    /// <summary>
    /// First member, so it is the default value of an unset field.
    /// </summary>
    Unknown,
    Normal,
    /// <summary>
    /// Lot is in capped-usage mode rather than normal.
    /// </summary>
    CappedUsage
  }
}
