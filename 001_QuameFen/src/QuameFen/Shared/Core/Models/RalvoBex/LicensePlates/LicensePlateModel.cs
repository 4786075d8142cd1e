/*
 * Keeps a local store of a lot's allow-listed plates in step with the lot web service and reads it
 * back in the configured order. The sort order is an int setting that the toggle advances and the
 * getter validates against LicensePlateSortOrder. Each Execute method maps a company lot ID to a
 * lot ID through PropertyModel and calls its service via ServiceInvoker. In the callback it wipes
 * that lot's stored rows and bulk-inserts the converted response rows. GetLicensePlates queries
 * the same store, and SessionClosed destroys it. Parameterless overloads take the lot from the
 * "PPCompanyLotID" setting.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

using TinyIoC;

using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.RalvoBex.LicensePlates;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListActiveAllowListByLot;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListAllowListByLot;


namespace QuameFen.Shared.Core.Models.RalvoBex.LicensePlates
{
    public class LicensePlateModel : RangerModel
    {
        public LicensePlateModel() : base()
        {

        }


        #region Settings

        /// <summary>
        /// Reads the validated current order, steps it with Next and saves it as an int under the
        /// key the getter reads. An undefined stored value therefore counts as
        /// LicensePlateAscending before it is advanced.
        /// </summary>
        public async Task ToggleLicensePlateListSortOrder()
        {
            LicensePlateSortOrder oLicensePlateSortOrder = await GetLicensePlateListSortOrder();
            oLicensePlateSortOrder = oLicensePlateSortOrder.Next();
            await SetConfigurationValue<int>("PPLicensePlateListSortOrder", ((int)oLicensePlateSortOrder));
        }

        public async Task<LicensePlateSortOrder> GetLicensePlateListSortOrder()
        {
            // Fallback when the stored int is not a member of LicensePlateSortOrder; e.g. a stored
            // 99 yields LicensePlateAscending.
            LicensePlateSortOrder result = LicensePlateSortOrder.LicensePlateAscending;

            var iSortOrderFlag = await GetConfigurationValue<int>("PPLicensePlateListSortOrder");
            // Without this check any int would be cast, producing an enum value that
            // GetLicensePlates would not treat as a license-plate order.
            if (System.Enum.IsDefined(typeof(LicensePlateSortOrder), iSortOrderFlag))
            {
                result = (LicensePlateSortOrder)iSortOrderFlag;
            }

            return result;
        }

        #endregion



        #region Queries

        /// <summary>
        /// Uses the company lot ID stored under "PPCompanyLotID" and passes whatever
        /// GetConfigurationValue returns on unchanged.
        /// </summary>
        public async Task<List<LicensePlate>> GetLicensePlates()
        {
            long lCompanyLotID = await GetConfigurationValue<long>("PPCompanyLotID");

            return await GetLicensePlates(lCompanyLotID);
        }

        /// <summary>
        /// Reads the lot's stored plates from LicensePlateDataModel in the configured order and
        /// never returns null.
        /// </summary>
        public async Task<List<LicensePlate>> GetLicensePlates(long lCompanyLotID)
        {
            List<LicensePlate> oLicensePlates = null;


            // When resolution yields null, no query runs and the empty list below is returned.
            LicensePlateDataModel oLicensePlateDB = TinyIoCContainer.Current.Resolve<LicensePlateDataModel>();
            if (oLicensePlateDB != null)
            {
                LicensePlateSortOrder oLicensePlateSortOrder = await GetLicensePlateListSortOrder();
                // Only the two license-plate orders lead to a query; any other
                // LicensePlateSortOrder member leaves the list null, which then becomes empty. The
                // ascending flag is false for LicensePlateDescending, so the data model sorts in
                // reverse.
                bool bIsLicensePlatesListSortedByLicensePlate = ((int)oLicensePlateSortOrder == (int)LicensePlateSortOrder.LicensePlateAscending || oLicensePlateSortOrder == LicensePlateSortOrder.LicensePlateDescending);
                bool bIsLicensePlatesListSortedByLicensePlateAscending = (oLicensePlateSortOrder == LicensePlateSortOrder.LicensePlateAscending);

                if (bIsLicensePlatesListSortedByLicensePlate == true)
                {
                    oLicensePlates = await oLicensePlateDB.QueryLicensePlatesByLotSortByLicense(lCompanyLotID, bIsLicensePlatesListSortedByLicensePlateAscending);
                }
            }

            // Callers can iterate without a null check even when nothing was queried.
            oLicensePlates = oLicensePlates == null ? new List<LicensePlate>() : oLicensePlates;

            return oLicensePlates;
        }

        #endregion


        #region GetLicensePlatesByLot

        /// <summary>
        /// Same "PPCompanyLotID" lookup as GetLicensePlates, so refresh and read target the same
        /// lot by default.
        /// </summary>
        public async Task<ExecuteResult<ListActiveAllowListByLotResponsePayload>> ExecuteListActiveLicensePlatesByLot()
        {
            long lCompanyLotID = await GetConfigurationValue<long>("PPCompanyLotID");

            return await ExecuteListActiveLicensePlatesByLot(lCompanyLotID);
        }

        /// <summary>
        /// Refreshes the stored plates of one lot from the active allow-list service and reports
        /// the outcome in the returned ExecuteResult.
        /// </summary>
        public async Task<ExecuteResult<ListActiveAllowListByLotResponsePayload>> ExecuteListActiveLicensePlatesByLot(long companyLotID)
        {
            // Starts as a fresh result; it is handed to the invoker and replaced by whatever the
            // invoker returns.
            var oResult = new ExecuteResult<ListActiveAllowListByLotResponsePayload>();

            // Any exception from the lookup or the invocation is swallowed, and oResult is
            // returned in the state it had reached.
            try
            {
                long? lotId = null;
                PropertyModel oPropertyModel = new PropertyModel();
                // The service is addressed by the lot's LotID, while local rows are deleted by the
                // company lot ID. A company lot ID with no Lot ends in the error branch below.
                Database.RalvoBex.Properties.Lot oLot = await oPropertyModel.GetLot(companyLotID);
                if (oLot != null) { lotId = oLot.LotID; }
                if (lotId != null)
                {
                    var oConfigDB = TinyIoCContainer.Current.Resolve<Database.ConfigurationDataModel>();
                    var sessionId = await oConfigDB.Get<long>("SessionID");
                    var companyId = await oConfigDB.Get<long>("CompanyID");


                    // Only ID is set; the payload constructor's default of 0 is replaced by the
                    // resolved LotID.
                    var request = new ListActiveAllowListByLotRequestPayload
                    {
                        ID = lotId.Value,


                    };

                    var oServiceInvoker = new ServiceInvoker();
                    // The callback receives the response payload and the result object; the result
                    // the invoker returns becomes this method's result.
                    oResult = await oServiceInvoker.InvokeWebServiceMethod<ListActiveAllowListByLotRequest, ListActiveAllowListByLotRequestPayload, ListActiveAllowListByLotResponse, ListActiveAllowListByLotResponsePayload, ListActiveAllowListByLotService, ListActiveAllowListByLotResponsePayload>(request, oResult, async (oResponsePayload, oExecuteResult) =>
                    {

                        LicensePlateDataModel oLicensePlateDataModel = TinyIoCContainer.Current.Resolve<LicensePlateDataModel>();
                        if (oLicensePlateDataModel != null)
                        {
                            // Deleting before inserting means rows absent from the new response do
                            // not remain for this lot. If Populate then returns false, the old
                            // rows are already gone and Success is false.
                            await oLicensePlateDataModel.DeleteByLot(companyLotID);
                            // Each row is converted by a new AllowListConverterForBulkInsert, and
                            // Success takes Populate's boolean.
                            var t = await oLicensePlateDataModel.Populate(oResponsePayload.Platelist, (o) => (new AllowListConverterForBulkInsert(companyLotID)).Convert(o));
                            oExecuteResult.Success = t;
                        }

                    });
                }
                else
                {
                    // No service call is made; ErrorCode -1, with a message naming the company lot
                    // ID, marks a lot that could not be resolved.
                    oResult.Success = false;
                    oResult.ErrorCode = -1;
                    oResult.ErrorMessage = string.Format("Lot Id not found for Company Lot Id {0}", companyLotID);
                }
            }
            catch (System.Exception)
            {

            }

            return oResult;
        }


        /// <summary>
        /// Full allow-list variant; like the active one, it delegates using the "PPCompanyLotID"
        /// setting.
        /// </summary>
        [System.Obsolete("Use ExecuteListActiveLicensePlatesByLot() instead.")]
        public async Task<ExecuteResult<ListAllowListByLotResponsePayload>> ExecuteListLicensePlatesByLot()
        {
            long lCompanyLotID = await GetConfigurationValue<long>("PPCompanyLotID");

            return await ExecuteListLicensePlatesByLot(lCompanyLotID);
        }

        /// <summary>
        /// Uses the same lookup, delete-then-populate and error handling as
        /// ExecuteListActiveLicensePlatesByLot, but against ListAllowListByLotService. Either call
        /// therefore replaces the lot's stored rows with its own response.
        /// </summary>
        [System.Obsolete("Use ExecuteListActiveLicensePlatesByLot() instead.")]
        public async Task<ExecuteResult<ListAllowListByLotResponsePayload>> ExecuteListLicensePlatesByLot(long companyLotID)
        {
            var oResult = new ExecuteResult<ListAllowListByLotResponsePayload>();

            try
            {
                long? lotId = null;
                PropertyModel oPropertyModel = new PropertyModel();
                Database.RalvoBex.Properties.Lot oLot = await oPropertyModel.GetLot(companyLotID);
                if (oLot != null) { lotId = oLot.LotID; }
                if (lotId != null)
                {
                    var oConfigDB = TinyIoCContainer.Current.Resolve<Database.ConfigurationDataModel>();
                    var sessionId = await oConfigDB.Get<long>("SessionID");
                    var companyId = await oConfigDB.Get<long>("CompanyID");


                    var request = new ListAllowListByLotRequestPayload
                    {
                        ID = lotId.Value,


                    };

                    var oServiceInvoker = new ServiceInvoker();
                    oResult = await oServiceInvoker.InvokeWebServiceMethod<ListAllowListByLotRequest, ListAllowListByLotRequestPayload, ListAllowListByLotResponse, ListAllowListByLotResponsePayload, ListAllowListByLotService, ListAllowListByLotResponsePayload>(request, oResult, async (oResponsePayload, oExecuteResult) =>
                    {

                        LicensePlateDataModel oLicensePlateDataModel = TinyIoCContainer.Current.Resolve<LicensePlateDataModel>();
                        if (oLicensePlateDataModel != null)
                        {
                            await oLicensePlateDataModel.DeleteByLot(companyLotID);
                            var t = await oLicensePlateDataModel.Populate(oResponsePayload.Platelist, (o) => (new AllowListConverterForBulkInsert(companyLotID)).Convert(o));
                            oExecuteResult.Success = t;
                        }

                    });
                }
                else
                {
                    oResult.Success = false;
                    oResult.ErrorCode = -1;
                    oResult.ErrorMessage = string.Format("Lot Id not found for Company Lot Id {0}", companyLotID);
                }
            }
            catch (System.Exception)
            {

            }

            return oResult;
        }


        /// <summary>
        /// Maps one AllowListDataObject from either service into a LicensePlate database row.
        /// </summary>
        protected class AllowListConverterForBulkInsert
        {
            private long CompanyLotID { get; set; }

            public AllowListConverterForBulkInsert(long companyLotId)
            {
                CompanyLotID = companyLotId;
            }

            public LicensePlate Convert(WebServices.RalvoBex.LotService.Common.AllowListDataObject allowListDataObject)
            {
                // License is upper-cased, and a null License is stored as the text "<No Plate>".
                // Every other property is copied unchanged, including CompanyLotID, which comes
                // from the response rather than from the constructor argument.
                return new QuameFen.Shared.Core.Database.RalvoBex.LicensePlates.LicensePlate
                {
                    Id = allowListDataObject.Id,
                    LicensePlateID = allowListDataObject.LicensePlateID,
                    PurchaseLicensePlateID = allowListDataObject.PurchaseLicensePlateID,
                    License = allowListDataObject.License != null ? allowListDataObject.License.ToUpper() : "<No Plate>",
                    LicenseState = allowListDataObject.LicenseState,
                    FirstName = allowListDataObject.FirstName,
                    FastName = allowListDataObject.FastName,
                    Name = allowListDataObject.Name,
                    Email = allowListDataObject.Email,
                    Address1 = allowListDataObject.Address1,
                    Address2 = allowListDataObject.Address2,
                    Year = allowListDataObject.Year,
                    Color = allowListDataObject.Color,
                    Phone = allowListDataObject.Phone,
                    Make = allowListDataObject.Make,
                    Model = allowListDataObject.Model,
                    VehicleDescription = allowListDataObject.VehicleDescription,
                    ActivationDate = allowListDataObject.ActivationDate,
                    ActivationDateAsString = allowListDataObject.ActivationDateAsString,
                    ExpirationDate = allowListDataObject.ExpirationDate,
                    ExpirationDateAsString = allowListDataObject.ExpirationDateAsString,
                    ExpirationDateAsPermit = allowListDataObject.ExpirationDateAsPermit,
                    ExpirationDateAsPermitAsString = allowListDataObject.ExpirationDateAsPermitAsString,
                    ApprovedThroughDate = allowListDataObject.ApprovedThroughDate,
                    ApprovedThroughDateAsString = allowListDataObject.ApprovedThroughDateAsString,
                    DifferentialPlatelistTime = allowListDataObject.DifferentialPlatelistTime,

                    PermitExpirationReminderTime = allowListDataObject.PermitExpirationReminderTime,
                    PermitExpirationReminderSentTime = allowListDataObject.PermitExpirationReminderSentTime,

                    GuestFlag = allowListDataObject.GuestFlag,
                    ExpiredFlag = allowListDataObject.ExpiredFlag,

                    ActiveFlag = allowListDataObject.ActiveFlag,
                    PaidFlag = allowListDataObject.PaidFlag,
                    UnpaidInGracePeriodFlag = allowListDataObject.UnpaidInGracePeriodFlag,
                    PreApprovalFlag = allowListDataObject.PreApprovalFlag,
                    ActiveApprovalFlag = allowListDataObject.ActiveApprovalFlag,
                    PermitSelectedFlag = allowListDataObject.PermitSelectedFlag,
                    ApprovalRequestFlag = allowListDataObject.ApprovalRequestFlag,
                    VisitorFlag = allowListDataObject.VisitorFlag,
                    CancelledFlag = allowListDataObject.CancelledFlag,
                    P2pFlag = allowListDataObject.P2pFlag,

                    PermitID = allowListDataObject.PermitID,
                    PermitNumber = allowListDataObject.PermitNumber,
                    PermitAssignmentID = allowListDataObject.PermitAssignmentID,
                    PermitType = allowListDataObject.PermitType,

                    Reason = allowListDataObject.Reason,
                    SpaceAssignment = allowListDataObject.SpaceAssignment,
                    EntryType = allowListDataObject.EntryType,
                    Source = allowListDataObject.Source,
                    LastModifiedTime = allowListDataObject.LastModifiedTime,

                    CompanyID = allowListDataObject.CompanyID,
                    Timezone = allowListDataObject.Timezone,
                    LotID = allowListDataObject.LotID,
                    CompanyLotID = allowListDataObject.CompanyLotID,
                    LotName = allowListDataObject.LotName,
                    PropertyID = allowListDataObject.PropertyID,
                    PropertyName = allowListDataObject.PropertyName,
                    BusinessUnitID = allowListDataObject.BusinessUnitID,
                    CorporationID = allowListDataObject.CorporationID,
                    IsDeleted = allowListDataObject.IsDeleted,
                    VigilantFTPDirectory = allowListDataObject.VigilantFTPDirectory,
                    VigilantLocationName = allowListDataObject.VigilantLocationName
                };
            }
        }

        /// <summary>
        /// Destroys the local plate store through LicensePlateDataModel.Destroy and returns its
        /// result, or false if the data model does not resolve.
        /// </summary>
        public async Task<bool> SessionClosed()
        {
            bool bRes = false;

            LicensePlateDataModel oLicensePlateDataModel = TinyIoCContainer.Current.Resolve<LicensePlateDataModel>();
            if (oLicensePlateDataModel != null)
            {
                bRes = await oLicensePlateDataModel.Destroy();
            }

            return bRes;
        }

        #endregion
    }
}
