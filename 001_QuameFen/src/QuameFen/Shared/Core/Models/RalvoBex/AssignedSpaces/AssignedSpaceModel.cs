/*
 * Fetches the assigned spaces of a lot from the host into AssignedSpaceDataModel and lists them
 * back from there. The lot is the one stored under "PPCompanyLotID", and the sort order is the one
 * stored under "PPAssignedSpaceListSortOrder". GetAssignedSpaces can refresh through
 * ExecuteListAssignedSpacesByLot before it picks the query that matches the order. The host call
 * needs the server lot id, which it looks up through PropertyModel.GetLot, and its answer replaces
 * the lot's stored rows, each built by AssignedSpaceConverter. SessionClosed empties the stored
 * spaces.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;

using TinyIoC;

using QuameFen.Shared.Core.Database.RalvoBex.AssignedSpaces;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListAssignedSpacesByLot;


namespace QuameFen.Shared.Core.Models.RalvoBex.AssignedSpaces
{
    /// <summary>
    /// The assigned spaces of the selected lot: fetched from the host into the local database, and
    /// listed from there in the stored sort order.
    /// </summary>
    public class AssignedSpaceModel : RangerModel
    {
        public AssignedSpaceModel() : base()
        {

        }


        #region Settings

        /// <summary>
        /// Reads the current order (Default when none is valid) and moves to the member Next
        /// returns. It stores that member as an int under the same key
        /// GetAssignedSpaceListSortOrder reads, so the next listing uses it.
        /// </summary>
        public async Task ToggleAssignedSpaceListSortOrder()
        {
            AssignedSpaceSortOrder oAssignedSpaceSortOrder = await GetAssignedSpaceListSortOrder();
            oAssignedSpaceSortOrder = oAssignedSpaceSortOrder.Next();
            await SetConfigurationValue<int>("PPAssignedSpaceListSortOrder", ((int)oAssignedSpaceSortOrder));
        }

        /// <summary>
        /// Falls back to Default when no value is stored or the stored int is not a member.
        /// </summary>
        public async Task<AssignedSpaceSortOrder> GetAssignedSpaceListSortOrder()
        {
            AssignedSpaceSortOrder result = AssignedSpaceSortOrder.Default;

            var iSortOrderFlag = await GetConfigurationValue<int>("PPAssignedSpaceListSortOrder");
            if (System.Enum.IsDefined(typeof(AssignedSpaceSortOrder), iSortOrderFlag))
            {
                result = (AssignedSpaceSortOrder)iSortOrderFlag;
            }

            return result;
        }

        #endregion


        #region Queries

        /// <summary>
        /// The selected lot's spaces in the stored sort order, first fetched anew from the host
        /// when bRefresh is set (the stored ones are listed if that fails). Never null.
        /// </summary>
        public async Task<List<AssignedSpace>> GetAssignedSpaces(bool bRefresh)
        {
            List<AssignedSpace> oAssignedSpaces = null;

            // The lot id is read once and used for both the refresh and the query, so the rows
            // fetched belong to the lot that is listed.
            long lCompanyLotID = await GetConfigurationValue<long>("PPCompanyLotID");

            if (bRefresh == true)
            {
                // The refresh result is not checked here; whatever rows the data model holds for
                // the lot afterwards are listed.
                await ExecuteListAssignedSpacesByLot(lCompanyLotID);
            }

            AssignedSpaceDataModel oAssignedSpaceDataModel = TinyIoCContainer.Current.Resolve<AssignedSpaceDataModel>();
            if (oAssignedSpaceDataModel != null)
            {
                AssignedSpaceSortOrder oSortOrder = await GetAssignedSpaceListSortOrder();
                // The bool passed to each query is true for the ascending orders and false for the
                // descending ones. Default, and any value not named in a case, falls to the
                // space-ascending query.
                switch (oSortOrder)
                {
                    case AssignedSpaceSortOrder.SpaceDescending:
                        oAssignedSpaces = await oAssignedSpaceDataModel.QueryAssignedSpacesByLotSortBySpace(lCompanyLotID, false);
                        break;
                    case AssignedSpaceSortOrder.LicensePlateAscending:
                        oAssignedSpaces = await oAssignedSpaceDataModel.QueryAssignedSpacesByLotSortByLicense(lCompanyLotID, true);
                        break;
                    case AssignedSpaceSortOrder.LicensePlateDescending:
                        oAssignedSpaces = await oAssignedSpaceDataModel.QueryAssignedSpacesByLotSortByLicense(lCompanyLotID, false);
                        break;
                    default:
                        oAssignedSpaces = await oAssignedSpaceDataModel.QueryAssignedSpacesByLotSortBySpace(lCompanyLotID, true);
                        break;
                }
            }

            // Null comes back when the data model is not resolved or the query gave null; the
            // empty list lets callers bind or count without a null check.
            return oAssignedSpaces ?? new List<AssignedSpace>();
        }

        #endregion


        #region Host

        /// <summary>
        /// Same call, for the lot currently selected in configuration.
        /// </summary>
        public async Task<ExecuteResult<ListAssignedSpacesByLotResponsePayload>> ExecuteListAssignedSpacesByLot()
        {
            long lCompanyLotID = await GetConfigurationValue<long>("PPCompanyLotID");

            return await ExecuteListAssignedSpacesByLot(lCompanyLotID);
        }

        /// <summary>
        /// Looks up the server lot id from the company lot id, fetches the lot's assigned spaces
        /// and replaces the stored spaces of that lot.
        /// </summary>
        public async Task<ExecuteResult<ListAssignedSpacesByLotResponsePayload>> ExecuteListAssignedSpacesByLot(long lCompanyLotID)
        {
            // This instance is returned unchanged when the lot is not stored, or when an exception
            // is thrown before the invoker hands back its own result.
            var oResult = new ExecuteResult<ListAssignedSpacesByLotResponsePayload>();

            try
            {
                // GetLot is keyed by the company lot id, while the host request below needs the
                // lot's own LotID, so a lot not stored locally cannot be fetched.
                Database.RalvoBex.Properties.Lot oLot = await new PropertyModel().GetLot(lCompanyLotID);
                if (oLot != null)
                {
                    var oRequestPayload = new ListAssignedSpacesByLotRequestPayload
                    {
                        ID = oLot.LotID
                    };

                    var oServiceInvoker = new ServiceInvoker();
                    // The callback gets the response payload and the result being filled. Success
                    // is set there from Populate, so an answer that fails to save reads as failed.
                    oResult = await oServiceInvoker.InvokeWebServiceMethod<ListAssignedSpacesByLotRequest, ListAssignedSpacesByLotRequestPayload, ListAssignedSpacesByLotResponse, ListAssignedSpacesByLotResponsePayload, ListAssignedSpacesByLotService, ListAssignedSpacesByLotResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
                    {
                        AssignedSpaceDataModel oAssignedSpaceDataModel = TinyIoCContainer.Current.Resolve<AssignedSpaceDataModel>();
                        if (oAssignedSpaceDataModel != null)
                        {
                            // The lot's stored spaces are replaced, not added to.
                            await oAssignedSpaceDataModel.DeleteByLot(lCompanyLotID);
                            // A null space list becomes an empty one, so an answer with no spaces
                            // still leaves the lot with no stored rows after DeleteByLot, and
                            // Populate runs on zero items.
                            oExecuteResult.Success = await oAssignedSpaceDataModel.Populate(oResponsePayload.AssignedSpaces ?? new List<AssignedSpaceDataObject>(), (o) => AssignedSpaceConverter(lCompanyLotID, o));
                        }
                    });
                }
                else
                {
                    oResult.Success = false;
                    oResult.ErrorCode = -1;
                    // ErrorCode -1 marks a failure found locally, before any host call.
                    oResult.ErrorMessage = string.Format("Lot Id not found for Company Lot Id {0}", lCompanyLotID);
                }
            }
            catch (System.Exception oException)
            {
                // The exception is logged and not rethrown; callers get the result as it was last
                // assigned.
                Logger.Trace("[AssignedSpaceModel:ExecuteListAssignedSpacesByLot] EXCEPTION E=" + oException.ToString());
            }

            return oResult;
        }

        /// <summary>
        /// Builds the row to store from one host object, stamping it with the company lot id the
        /// caller used. Nullable dates are moved to local time and nulls stay null; ToLocalTime
        /// treats a value of unspecified kind as UTC.
        /// </summary>
        protected static AssignedSpace AssignedSpaceConverter(long lCompanyLotID, AssignedSpaceDataObject oAssignedSpaceDataObject)
        {
            return new AssignedSpace
            {
                CompanyLotID = lCompanyLotID,
                Space = oAssignedSpaceDataObject.Space,
                License = oAssignedSpaceDataObject.License,
                LicenseState = oAssignedSpaceDataObject.LicenseState,
                FirstName = oAssignedSpaceDataObject.FirstName,
                LastName = oAssignedSpaceDataObject.LastName,
                Address1 = oAssignedSpaceDataObject.Address1,
                Email = oAssignedSpaceDataObject.Email,
                Phone = oAssignedSpaceDataObject.Phone,
                GuestFlag = oAssignedSpaceDataObject.GuestFlag,
                SpaceExpirationDate = oAssignedSpaceDataObject.SpaceExpirationDate?.ToLocalTime(),
                PlateExpirationDate = oAssignedSpaceDataObject.PlateExpirationDate?.ToLocalTime()
            };
        }

        /// <summary>
        /// Drops the stored assigned spaces when the session ends.
        /// </summary>
        public async Task<bool> SessionClosed()
        {
            bool bRes = false;

            AssignedSpaceDataModel oAssignedSpaceDataModel = TinyIoCContainer.Current.Resolve<AssignedSpaceDataModel>();
            if (oAssignedSpaceDataModel != null)
            {
                // Destroy's result is returned; the method gives false when the data model cannot
                // be resolved.
                bRes = await oAssignedSpaceDataModel.Destroy();
            }

            return bRes;
        }

        #endregion
    }
}
