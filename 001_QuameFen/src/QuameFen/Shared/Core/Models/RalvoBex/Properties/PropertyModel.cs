/*
 * Reads lots and properties from a PropertyDataModel that is resolved from the TinyIoC container
 * on every call, and fills that store from host web services. The query methods turn an unresolved
 * store or a null query result into an empty list, except the single-lot lookup, which can return
 * null. Each host call builds a request payload, hands a fresh ExecuteResult to ServiceInvoker
 * along with a callback that sets Success, and logs rather than rethrows any exception. The two
 * list calls take their session id from the "SessionID" configuration value. SessionClosed tears
 * the store down through Destroy.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;

using TinyIoC;

using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.GetPlateStatus;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListLotsBySession;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListPropertiesBySession;


namespace QuameFen.Shared.Core.Models.RalvoBex.Properties
{
    /// <summary>
    /// The properties and lots of the session's company: fetched from the host into the local
    /// database, and read from there by the screens.
    /// </summary>
    public class PropertyModel : RangerModel
    {
        public PropertyModel() : base()
        {

        }


        #region Queries

        /// <summary>
        /// The lot selected under "PPCompanyLotID"; null when none is selected or it is not stored.
        /// </summary>
        public async Task<Lot> GetLot()
        {
            // The id is read from configuration at each call, so a new selection is seen by the
            // next call without rebuilding the model.
            long lCompanyLotID = await GetConfigurationValue<long>("PPCompanyLotID");

            // Delegates to the overload, so that method's null result applies here as well.
            return await GetLot(lCompanyLotID);
        }

        public async Task<Lot> GetLot(long lCompanyLotID)
        {
            // Stays null when the store cannot be resolved, so callers must check for null; unlike
            // the list queries, there is no empty fallback here.
            Lot oLot = null;

            // The store is resolved per call rather than kept in a field, and the null check keeps
            // the query from running against a missing store.
            PropertyDataModel oPropertyDataModel = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
            if (oPropertyDataModel != null)
            {
                oLot = await oPropertyDataModel.QueryLotByCompanyLotID(lCompanyLotID);
            }

            return oLot;
        }

        /// <summary>
        /// Every stored lot; never null.
        /// </summary>
        public new async Task<List<Lot>> GetLots()
        {
            // The method is declared new, so it hides a GetLots member of RangerModel; a call made
            // through a RangerModel reference runs the base member, not this one.
            List<Lot> oLots = null;

            PropertyDataModel oPropertyDataModel = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
            if (oPropertyDataModel != null)
            {
                oLots = await oPropertyDataModel.QueryLots();
            }

            // The null-coalescing fallback covers both an unresolved store and a null query
            // result, so callers can iterate without checking.
            return oLots ?? new List<Lot>();
        }

        /// <summary>
        /// The stored lots among the given company lot ids; never null.
        /// </summary>
        public async Task<List<Lot>> GetLots(List<long> oCompanyLotIDs)
        {
            List<Lot> oLots = null;

            PropertyDataModel oPropertyDataModel = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
            if (oPropertyDataModel != null)
            {
                // A null id list is passed on as an empty list, so GetLots(null) asks the store
                // for lots among no ids rather than handing it null.
                oLots = await oPropertyDataModel.QueryLots(oCompanyLotIDs ?? new List<long>());
            }

            return oLots ?? new List<Lot>();
        }

        /// <summary>
        /// The stored lots that are not among the given company lot ids; never null.
        /// </summary>
        public async Task<List<Lot>> GetUnmatchedLots(List<long> oCompanyLotIDs)
        {
            List<Lot> oLots = null;

            PropertyDataModel oPropertyDataModel = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
            if (oPropertyDataModel != null)
            {
                // Null ids are handled the same way as in GetLots, so the store query always
                // receives a list.
                oLots = await oPropertyDataModel.QueryUnmatchedLots(oCompanyLotIDs ?? new List<long>());
            }

            return oLots ?? new List<Lot>();
        }

        /// <summary>
        /// Every stored property; never null.
        /// </summary>
        public async Task<List<Property>> GetProperties()
        {
            List<Property> oProperties = null;

            PropertyDataModel oPropertyDataModel = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
            if (oPropertyDataModel != null)
            {
                oProperties = await oPropertyDataModel.QueryProperties();
            }

            return oProperties ?? new List<Property>();
        }

        #endregion


        #region Host

        /// <summary>
        /// Asks the host whether a plate may park on the lot (-1: no lot). Nothing is stored.
        /// </summary>
        public async Task<ExecuteResult<GetPlateStatusResponsePayload>> CheckPlate(long companyLotID, string licensePlate, string licenseState)
        {
            // This instance is what gets returned if building the payload or invoking the service
            // throws, so callers then see its default Success.
            var oResult = new ExecuteResult<GetPlateStatusResponsePayload>();

            try
            {
                var oRequestPayload = new GetPlateStatusRequestPayload
                {
                    companyLotID = companyLotID,
                    license = licensePlate,
                    licenseState = licenseState
                };

                var oServiceInvoker = new ServiceInvoker();
                // The callback only sets Success and ignores oResponsePayload, so a plate check
                // writes nothing to the local store.
                oResult = await oServiceInvoker.InvokeWebServiceMethod<GetPlateStatusRequest, GetPlateStatusRequestPayload, GetPlateStatusResponse, GetPlateStatusResponsePayload, GetPlateStatusService, GetPlateStatusResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
                {
                    oExecuteResult.Success = true;
                });
            }
            catch (Exception oException)
            {
                // The exception is swallowed after logging; oResult then still holds the initial
                // instance if InvokeWebServiceMethod threw before assigning it.
                Logger.Trace("[PropertyModel:CheckPlate] EXCEPTION E=" + oException.ToString());
            }

            // The null-conditional call keeps the trace from throwing if the invoker returned a
            // null result.
            Logger.Trace("[PropertyModel:CheckPlate] oResult=" + oResult?.ToString());

            return oResult;
        }

        /// <summary>
        /// Fetches the session's lots and replaces the stored lots with them.
        /// </summary>
        public async Task<ExecuteResult<ListLotsBySessionResponsePayload>> ExecuteListLotsBySession()
        {
            var oResult = new ExecuteResult<ListLotsBySessionResponsePayload>();

            try
            {
                // The session id is fetched before the service call, so the request carries
                // whatever "SessionID" holds at that moment.
                var oRequestPayload = new ListLotsBySessionRequestPayload
                {
                    SessionID = await GetConfigurationValue<long>("SessionID")
                };

                var oServiceInvoker = new ServiceInvoker();
                oResult = await oServiceInvoker.InvokeWebServiceMethod<ListLotsBySessionRequest, ListLotsBySessionRequestPayload, ListLotsBySessionResponse, ListLotsBySessionResponsePayload, ListLotsBySessionService, ListLotsBySessionResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
                {
                    // When the store cannot be resolved, this callback leaves Success unset, so
                    // the result reports whatever ServiceInvoker had set.
                    PropertyDataModel oPropertyDataModel = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
                    if (oPropertyDataModel != null)
                    {
                        // Success reflects the local store, not only the host's answer.
                        oExecuteResult.Success = await oPropertyDataModel.PopulateLots(oResponsePayload.Lots, LotConverter);
                    }
                });
            }
            catch (Exception oException)
            {
                // Failures are logged, not rethrown; callers learn of them only through the
                // returned result's Success.
                Logger.Trace("[PropertyModel:ExecuteListLotsBySession] EXCEPTION E=" + oException.ToString());
            }

            // With a null oResult, the null-conditional turns the logged value into null instead
            // of throwing.
            Logger.Trace("[PropertyModel:ExecuteListLotsBySession] oResult.Success=" + oResult?.Success.ToString());

            return oResult;
        }

        /// <summary>
        /// Fetches the session's properties and replaces the stored properties with them.
        /// </summary>
        public async Task<ExecuteResult<ListPropertiesBySessionResponsePayload>> ExecuteListPropertiesBySession()
        {
            var oResult = new ExecuteResult<ListPropertiesBySessionResponsePayload>();

            try
            {
                var oRequestPayload = new ListPropertiesBySessionRequestPayload
                {
                    SessionID = await GetConfigurationValue<long>("SessionID")
                };

                var oServiceInvoker = new ServiceInvoker();
                // The properties flow mirrors the lots flow above, with the same session id source
                // and the same reliance on the store for Success.
                oResult = await oServiceInvoker.InvokeWebServiceMethod<ListPropertiesBySessionRequest, ListPropertiesBySessionRequestPayload, ListPropertiesBySessionResponse, ListPropertiesBySessionResponsePayload, ListPropertiesBySessionService, ListPropertiesBySessionResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
                {
                    PropertyDataModel oPropertyDataModel = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
                    if (oPropertyDataModel != null)
                    {
                        // The inline mapping copies only Name and CorporationName, so any other
                        // field on the host record is dropped before it reaches the store.
                        oExecuteResult.Success = await oPropertyDataModel.PopulateProperties(oResponsePayload.Properties, (o) => new Property { Name = o.Name, CorporationName = o.CorporationName });
                    }
                });
            }
            catch (Exception oException)
            {
                Logger.Trace("[PropertyModel:ExecuteListPropertiesBySession] EXCEPTION E=" + oException.ToString());
            }

            Logger.Trace("[PropertyModel:ExecuteListPropertiesBySession] oResult.Success=" + oResult?.Success.ToString());

            return oResult;
        }

        /// <summary>
        /// Passed as a method group to PopulateLots; it copies every listed field one for one and
        /// holds no state, hence static. A null oLotDataObject would throw NullReferenceException.
        /// </summary>
        protected static Lot LotConverter(LotDataObject oLotDataObject)
        {
            return new Lot
            {
                CompanyLotID = oLotDataObject.CompanyLotID,
                LotID = oLotDataObject.LotID,
                Name = oLotDataObject.Name,
                PropertyName = oLotDataObject.PropertyName,
                CorporationName = oLotDataObject.CorporationName,
                BusinessUnitName = oLotDataObject.BusinessUnitName,
                Notes = oLotDataObject.Notes,
                PhysicalAddress = oLotDataObject.PhysicalAddress,
                PhysicalAddress1 = oLotDataObject.PhysicalAddress1,
                PhysicalState = oLotDataObject.PhysicalState,
                PhysicalLatitude = oLotDataObject.PhysicalLatitude,
                PhysicalLongitude = oLotDataObject.PhysicalLongitude,
                ParkingGarageFlag = oLotDataObject.ParkingGarageFlag,
                ParkingGarageHeightFeet = oLotDataObject.ParkingGarageHeightFeet,
                ParkingGarageHeightInches = oLotDataObject.ParkingGarageHeightInches,
                PermitsRequiredFlag = oLotDataObject.PermitsRequiredFlag,
                LotSecurityFlag = oLotDataObject.LotSecurityFlag,
                CamerasFlag = oLotDataObject.CamerasFlag,
                GuardedFlag = oLotDataObject.GuardedFlag,
                GatedFlag = oLotDataObject.GatedFlag,
                GateCode = oLotDataObject.GateCode,
                OtherSecurityFlag = oLotDataObject.OtherSecurityFlag,
                SummaryCountWaiting = oLotDataObject.SummaryCountWaiting,
                SummaryCountViolation = oLotDataObject.SummaryCountViolation,
                SummaryCountTimestamp = oLotDataObject.SummaryCountTimestamp
            };
        }

        /// <summary>
        /// Drops the stored properties and lots when the session ends.
        /// </summary>
        public async Task<bool> SessionClosed()
        {
            // Stays false when the store cannot be resolved, so callers cannot tell a missing
            // store from a failed Destroy.
            bool bRes = false;

            PropertyDataModel oPropertyDataModel = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
            if (oPropertyDataModel != null)
            {
                // After this call, the query methods return whatever the emptied or destroyed
                // store yields, which is an empty list if it returns null.
                bRes = await oPropertyDataModel.Destroy();
            }

            return bRes;
        }

        #endregion
    }
}
