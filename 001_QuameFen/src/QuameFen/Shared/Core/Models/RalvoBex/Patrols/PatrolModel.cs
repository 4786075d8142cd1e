/*
 * Keeps the patrols assigned to this driver in PatrolDataModel, and the selected patrol and lot in
 * the configuration values "PPPatrolJobID" and "PPCompanyLotID", with INVALID_ID standing for no
 * selection. Requests change the local rows first where there is something to change, then go
 * through AddToOutbox as typed payloads with a PatrolOutboxContext naming the patrol or lot. When
 * the outbox hands one back, SendMessage matches its stored type name, Send deserializes it and
 * calls the host, and a per-type callback applies the answer. ReplacePatrols makes the store match
 * the session's full list, while SavePatrols applies only the jobs one answer returned.
 * SessionClosed drops every stored patrol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.Utilities;

using Newtonsoft.Json;

using TinyIoC;

using QuameFen.Shared.Core.Database.RalvoBex.Patrols;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols.OutboxMessages;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.AutoAssign;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.GetPatrolJobByID;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.ListPatrolJobsBySession;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.RequestAssignment;
using QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.RequestCancellation;
using PatrolSaveStatus = QuameFen.Shared.Core.WebServices.RalvoBex.PatrolJobService.SaveStatus;


namespace QuameFen.Shared.Core.Models.RalvoBex.Patrols
{
    /// <summary>
    /// The patrols assigned to this driver and the selected patrol and lot. Requests to the host
    /// (assignment, cancellation, status) are written locally first where there is something to
    /// write, then queued in the outbox, which hands them back to SendMessage here.
    /// </summary>
    public class PatrolModel : RangerModel, IOutboxSender
    {
        /// <summary>
        /// Stored as the patrol or lot id when nothing is selected. GetPatrol skips any id not
        /// above zero, so -1 reads as no selection.
        /// </summary>
        public const long INVALID_ID = -1;

        public PatrolModel() : base()
        {

        }


        #region Selection

        /// <summary>
        /// The selected patrol, or else the patrol of the selected lot; null when neither is
        /// stored.
        /// </summary>
        public async Task<Patrol> GetPatrol()
        {
            // Example: PPPatrolJobID 17 with no stored patrol 17, and PPCompanyLotID 42, falls
            // through to the patrol of lot 42; with both at -1 the result is null.
            Patrol oPatrol = null;

            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
            if (oPatrolDataModel != null)
            {
                long lPatrolJobID = await GetConfigurationValue<long>("PPPatrolJobID");
                if (lPatrolJobID > 0)
                {
                    oPatrol = await oPatrolDataModel.QueryPatrolByPatrolJobID(lPatrolJobID);
                }

                if (oPatrol == null)
                {
                    long lCompanyLotID = await GetConfigurationValue<long>("PPCompanyLotID");
                    if (lCompanyLotID > 0)
                    {
                        oPatrol = await oPatrolDataModel.QueryPatrolByLot(lCompanyLotID);
                    }
                }
            }

            return oPatrol;
        }

        /// <summary>
        /// A null patrol returns false without touching the stored selection.
        /// </summary>
        public async Task<bool> SetSelectedPatrolAndLot(Patrol oPatrol)
        {
            bool bSuccess = false;

            if (oPatrol != null)
            {
                bSuccess = await SetSelectedPatrolAndLot(oPatrol.PatrolJobID, oPatrol.CompanyLotID);
            }

            Logger.Trace("[PatrolModel:SetSelectedPatrolAndLot] bSuccess=" + bSuccess.ToString());

            return bSuccess;
        }

        /// <summary>
        /// Selects a stored lot and its patrol, if it has one; false when the lot is not stored.
        /// </summary>
        public async Task<bool> SetSelectedPatrolAndLot(long lCompanyLotID)
        {
            bool bSuccess = false;

            PropertyDataModel oPropertyDataModel = TinyIoCContainer.Current.Resolve<PropertyDataModel>();
            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
            if ((oPropertyDataModel != null) && (oPatrolDataModel != null))
            {
                Lot oLot = await oPropertyDataModel.QueryLotByCompanyLotID(lCompanyLotID);
                if (oLot != null)
                {
                    Patrol oPatrol = await oPatrolDataModel.QueryPatrolByLot(lCompanyLotID);

                    // A stored lot with no patrol is still selected, with INVALID_ID as the patrol
                    // id, so GetPatrol falls back to the lot.
                    bSuccess = await SetSelectedPatrolAndLot(oPatrol?.PatrolJobID ?? INVALID_ID, lCompanyLotID);
                }
            }

            Logger.Trace("[PatrolModel:SetSelectedPatrolAndLot] lCompanyLotID=" + lCompanyLotID.ToString() + " bSuccess=" + bSuccess.ToString());

            return bSuccess;
        }

        /// <summary>
        /// The patrol id is written first, and the lot id only when that write succeeds. A failed
        /// first write leaves both values as they were and skips the violation fetch.
        /// </summary>
        protected async Task<bool> SetSelectedPatrolAndLot(long lPatrolJobID, long lCompanyLotID)
        {
            bool bSuccess = await SetConfigurationValue("PPPatrolJobID", lPatrolJobID);
            if (bSuccess == true)
            {
                bSuccess = await SetConfigurationValue("PPCompanyLotID", lCompanyLotID);
            }

            // A chosen lot brings its violations and violation types from the host; a host that
            // can't be reached leaves the lot chosen all the same.
            if ((bSuccess == true) && (lCompanyLotID != INVALID_ID))
            {
                await new ViolationModel().ExecuteListDeviceConfigBySessionAndLot(lCompanyLotID);
            }

            return bSuccess;
        }

        public async Task ClearSelectedPatrolAndLot()
        {
            // Both ids become INVALID_ID, which also keeps the violation fetch in
            // SetSelectedPatrolAndLot from running.
            bool bSuccess = await SetSelectedPatrolAndLot(INVALID_ID, INVALID_ID);

            Logger.Trace("[PatrolModel:ClearSelectedPatrolAndLot] bSuccess=" + bSuccess.ToString());
        }

        #endregion


        #region Settings

        /// <summary>
        /// Moves to the member Next returns after the current order and stores it as an int under
        /// the key GetPatrolListSortOrder reads.
        /// </summary>
        public async Task TogglePatrolListSortOrder()
        {
            PatrolSortOrder oPatrolSortOrder = await GetPatrolListSortOrder();
            oPatrolSortOrder = oPatrolSortOrder.Next();
            await SetConfigurationValue<int>("PPPatrolListSortOrder", ((int)oPatrolSortOrder));
        }

        /// <summary>
        /// Falls back to nearest first when no value is stored or the stored int is not a member.
        /// </summary>
        public async Task<PatrolSortOrder> GetPatrolListSortOrder()
        {
            PatrolSortOrder result = PatrolSortOrder.ProximityAscending;

            var iSortOrderFlag = await GetConfigurationValue<int>("PPPatrolListSortOrder");
            if (System.Enum.IsDefined(typeof(PatrolSortOrder), iSortOrderFlag))
            {
                result = (PatrolSortOrder)iSortOrderFlag;
            }

            return result;
        }

        #endregion


        #region Queries

        /// <summary>
        /// Every stored patrol; never null.
        /// </summary>
        public async Task<List<Patrol>> GetPatrols()
        {
            List<Patrol> oPatrols = null;

            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
            if (oPatrolDataModel != null)
            {
                oPatrols = await oPatrolDataModel.QueryPatrols();
            }

            // Null from an unresolved data model or from the query becomes an empty list.
            return oPatrols ?? new List<Patrol>();
        }

        public async Task<bool> IsPatrolAssigned(long lPatrolJobID)
        {
            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();

            // False when the data model cannot be resolved or no patrol with that id is stored.
            return (oPatrolDataModel != null) && ((await oPatrolDataModel.QueryPatrolByPatrolJobID(lPatrolJobID)) != null);
        }

        public async Task<bool> IsLotAssigned(long lCompanyLotID)
        {
            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();

            return (oPatrolDataModel != null) && ((await oPatrolDataModel.QueryPatrolByLot(lCompanyLotID)) != null);
        }

        /// <summary>
        /// True when the patrol is no longer stored, or the driver has asked to give it back.
        /// </summary>
        public async Task<bool> IsPatrolUnassignedOrRequestedUnassigned(long lPatrolJobID)
        {
            // Starts true, so an unresolved data model counts as unassigned.
            bool bResult = true;

            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
            if (oPatrolDataModel != null)
            {
                Patrol oPatrol = await oPatrolDataModel.QueryPatrolByPatrolJobID(lPatrolJobID);
                // A stored patrol whose UnassignmentRequestedFlag was set by
                // RequestPatrolCancellation also counts, before the host has answered.
                bResult = (oPatrol == null) || oPatrol.UnassignmentRequestedFlag;
            }

            return bResult;
        }

        #endregion


        #region Requests

        /// <summary>
        /// Queues a request for the lot's patrol (or those of all the property's lots).
        /// </summary>
        public async Task<bool> RequestPatrolAssignment(long lCompanyLotID, bool bAllLotsForProperty = false)
        {
            // Nothing is written locally because no patrol exists yet. The context carries only
            // the lot id, leaving PatrolJobID at 0.
            var oRequestPayload = new PatrolAssignmentRequestOutboxMessage();
            oRequestPayload.SessionID = await GetConfigurationValue<long>("SessionID");
            oRequestPayload.companyLotID = lCompanyLotID;
            oRequestPayload.allLotsForProperty = bAllLotsForProperty;

            bool bSuccess = AddToOutbox(oRequestPayload, new PatrolOutboxContext { CompanyLotID = lCompanyLotID });

            Logger.Trace("[PatrolModel:RequestPatrolAssignment] lCompanyLotID=" + lCompanyLotID.ToString() + " bSuccess=" + bSuccess.ToString());

            return bSuccess;
        }

        /// <summary>
        /// Marks the stored patrol as given back, then queues the request; false when the patrol
        /// is not stored.
        /// </summary>
        public async Task<bool> RequestPatrolCancellation(long lPatrolJobID)
        {
            bool bSuccess = false;

            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
            if (oPatrolDataModel != null)
            {
                // The flag is written before queuing, so IsPatrolUnassignedOrRequestedUnassigned
                // reports true at once. A false here, such as when the patrol is not stored, skips
                // queuing.
                bSuccess = await oPatrolDataModel.UpdateUnassignmentRequested(lPatrolJobID, true);
                if (bSuccess == true)
                {
                    var oRequestPayload = new PatrolUnassignedOutboxMessage();
                    oRequestPayload.SessionID = await GetConfigurationValue<long>("SessionID");
                    oRequestPayload.patrolJobID = lPatrolJobID;

                    bSuccess = AddToOutbox(oRequestPayload, new PatrolOutboxContext { PatrolJobID = lPatrolJobID });
                }
            }

            Logger.Trace("[PatrolModel:RequestPatrolCancellation] lPatrolJobID=" + lPatrolJobID.ToString() + " bSuccess=" + bSuccess.ToString());

            return bSuccess;
        }

        /// <summary>
        /// Saves the status locally, then queues it for the host; both carry the same time.
        /// </summary>
        public async Task<bool> UpdatePatrolStatus(Patrol oPatrol, string sStatus)
        {
            bool bSuccess = false;

            if (oPatrol != null)
            {
                // One timestamp serves both the stored row and the payload, so the host receives
                // the same status time the device shows.
                DateTime dStatusTime = DateTime.Now;

                PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
                if (oPatrolDataModel != null)
                {
                    bSuccess = await oPatrolDataModel.UpdatePatrolStatus(oPatrol.PatrolJobID, sStatus, dStatusTime);
                    if (bSuccess == true)
                    {
                        var oRequestPayload = new PatrolStatusUpdateOutboxMessage();
                        oRequestPayload.SessionID = await GetConfigurationValue<long>("SessionID");
                        oRequestPayload.patrolJobID = oPatrol.PatrolJobID;
                        oRequestPayload.status = sStatus;
                        oRequestPayload.statusTime = dStatusTime;

                        // Both ids go into the context, so the answer can be matched to the patrol
                        // and its lot.
                        bSuccess = AddToOutbox(oRequestPayload, new PatrolOutboxContext { PatrolJobID = oPatrol.PatrolJobID, CompanyLotID = oPatrol.CompanyLotID });
                    }
                }
            }

            Logger.Trace("[PatrolModel:UpdatePatrolStatus] bSuccess=" + bSuccess.ToString());

            return bSuccess;
        }

        /// <summary>
        /// Queues a request that the host assign this driver patrols near the current position.
        /// </summary>
        public async Task<bool> RequestPatrolAutoAssignment()
        {
            var oRequestPayload = new PatrolAutoAssignmentRequestOutboxMessage();
            oRequestPayload.SessionID = await GetConfigurationValue<long>("SessionID");

            // The context is empty, with both ids 0. SendMessage applies this answer by fetching
            // the whole session list rather than by id.
            bool bSuccess = AddToOutbox(oRequestPayload, new PatrolOutboxContext());

            Logger.Trace("[PatrolModel:RequestPatrolAutoAssignment] bSuccess=" + bSuccess.ToString());

            return bSuccess;
        }

        /// <summary>
        /// Shared by every request method; returns false when the outbox model cannot be resolved
        /// or Add fails to store the message.
        /// </summary>
        protected bool AddToOutbox(object oRequestPayload, PatrolOutboxContext oOutboxContext)
        {
            bool bSuccess = false;

            var oOutboxBackgroundModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
            if (oOutboxBackgroundModel != null)
            {
                bSuccess = oOutboxBackgroundModel.Add(oRequestPayload, oOutboxContext);
            }

            return bSuccess;
        }

        #endregion


        #region Host

        /// <summary>
        /// Fetches the patrols assigned to the session and makes the stored patrols match them.
        /// </summary>
        public async Task<ExecuteResult<ListPatrolJobsBySessionResponsePayload>> ExecuteListPatrolJobsBySession()
        {
            var oResult = new ExecuteResult<ListPatrolJobsBySessionResponsePayload>();

            try
            {
                var oRequestPayload = new ListPatrolJobsBySessionRequestPayload
                {
                    SessionID = await GetConfigurationValue<long>("SessionID")
                };

                var oServiceInvoker = new ServiceInvoker();
                oResult = await oServiceInvoker.InvokeWebServiceMethod<ListPatrolJobsBySessionRequest, ListPatrolJobsBySessionRequestPayload, ListPatrolJobsBySessionResponse, ListPatrolJobsBySessionResponsePayload, ListPatrolJobsBySessionService, ListPatrolJobsBySessionResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
                {
                    // Success is whatever ReplacePatrols returns, so a failed save reports the
                    // whole listing as failed even though the host answered.
                    oExecuteResult.Success = await ReplacePatrols(oResponsePayload.PatrolJobs);
                });
            }
            catch (Exception oException)
            {
                Logger.Trace("[PatrolModel:ExecuteListPatrolJobsBySession] EXCEPTION E=" + oException.ToString());
            }

            Logger.Trace("[PatrolModel:ExecuteListPatrolJobsBySession] oResult.Success=" + oResult?.Success.ToString());

            return oResult;
        }

        /// <summary>
        /// Stores every live job of the list and removes the stored patrols the list no longer
        /// holds.
        /// </summary>
        protected async Task<bool> ReplacePatrols(List<PatrolJobDataObject> oPatrolJobs)
        {
            bool bSuccess = false;

            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
            if (oPatrolDataModel != null)
            {
                bSuccess = true;
                // Deleted jobs are dropped first, so a job the host marks deleted counts the same
                // as one it leaves out. Example: with 5 and 7 stored, and the host listing 5 live
                // and 7 deleted, 7 is removed from the store and 5 is saved again.
                List<PatrolJobDataObject> oLiveJobs = (oPatrolJobs ?? new List<PatrolJobDataObject>()).Where(j => !j.IsDeleted).ToList();

                // Removals come before saves, and their results do not count toward bSuccess; only
                // the saves do.
                foreach (Patrol oStored in await oPatrolDataModel.QueryPatrols())
                {
                    if (!oLiveJobs.Any(j => j.PatrolJobID == oStored.PatrolJobID))
                    {
                        await oPatrolDataModel.DeletePatrol(oStored.PatrolJobID);
                    }
                }

                foreach (PatrolJobDataObject oJob in oLiveJobs)
                {
                    // The &= keeps saving after a failure: one failed save out of three still
                    // stores the other two and returns false.
                    bSuccess &= await oPatrolDataModel.SavePatrol(PatrolConverter(oJob));
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Applies the jobs the host returned for one request: live jobs are stored, deleted ones
        /// removed.
        /// </summary>
        protected async Task<bool> SavePatrols(List<PatrolJobDataObject> oPatrolJobs)
        {
            bool bSuccess = false;

            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
            if (oPatrolDataModel != null)
            {
                bSuccess = true;
                // Stored patrols the list does not mention are left alone, unlike in
                // ReplacePatrols; a null list changes nothing and returns true.
                foreach (PatrolJobDataObject oJob in oPatrolJobs ?? new List<PatrolJobDataObject>())
                {
                    if (oJob.IsDeleted)
                    {
                        await oPatrolDataModel.DeletePatrol(oJob.PatrolJobID);
                    }
                    else
                    {
                        bSuccess &= await oPatrolDataModel.SavePatrol(PatrolConverter(oJob));
                    }
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// A job belongs on the device while it is live and assigned to the logged-in user.
        /// </summary>
        protected async Task<bool> IsAssignedToThisDriver(PatrolJobDataObject oJob)
        {
            // The comparison ignores case, so a job assigned to "JDoe" matches a stored username
            // of "jdoe".
            string sUsername = await GetConfigurationValue<string>("Username");

            return (oJob != null) && !oJob.IsDeleted && string.Equals(oJob.AssignedUsername, sUsername, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds the stored row from one host job. A null AccountCode becomes an empty string,
        /// StatusTime (nullable) and ReceivedDate move to local time, and the host's
        /// UnassignmentRequested becomes the stored flag.
        /// </summary>
        protected static Patrol PatrolConverter(PatrolJobDataObject oJob)
        {
            return new Patrol
            {
                PatrolJobID = oJob.PatrolJobID,
                CompanyLotID = oJob.CompanyLotID,
                AccountName = oJob.AccountName,
                AccountCode = oJob.AccountCode ?? "",
                JobDescription = oJob.JobDescription,
                Reason = oJob.Reason,
                Notes = oJob.Notes,
                Status = oJob.Status,
                StatusTime = oJob.StatusTime?.ToLocalTime(),
                PropertyName = oJob.PropertyName,
                LotName = oJob.LotName,
                PhysicalAddress = oJob.PhysicalAddress,
                ParkingGarageFlag = oJob.ParkingGarageFlag,
                ParkingGarageHeightFeet = oJob.ParkingGarageHeightFeet,
                ParkingGarageHeightInches = oJob.ParkingGarageHeightInches,
                ReceivedDate = oJob.ReceivedDate.ToLocalTime(),
                UnassignmentRequestedFlag = oJob.UnassignmentRequested
            };
        }

        #endregion


        #region Outbox

        /// <summary>
        /// Entry point for the outbox: a true return lets it delete the message, while false keeps
        /// the message and ends the pass there.
        /// </summary>
        public async Task<bool> SendMessage(OutboxMessage oOutboxMessage)
        {
            OutboxResult oOutboxResult = null;

            Logger.Trace("[PatrolModel:SendMessage] oOutboxMessage=" + StringUtilities.ForceString(oOutboxMessage));

            if (oOutboxMessage != null)
            {
                // Each of the six handled type names picks the service types for Send and the
                // callback that applies the answer. A null message or an unknown name leaves
                // oOutboxResult null, so bSent is false.
                if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolAssignmentRequestOutboxMessage).FullName))
                {
                    // The answer's jobs go through SavePatrols, so patrols stored for other lots
                    // stay.
                    oOutboxResult = await Send<RequestAssignmentRequest, RequestAssignmentRequestPayload, RequestAssignmentResponse, RequestAssignmentResponsePayload, RequestAssignmentService>(oOutboxMessage, (r, c) => SavePatrols(r.PatrolJobs));
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolUnassignedOutboxMessage).FullName))
                {
                    oOutboxResult = await Send<RequestCancellationRequest, RequestCancellationRequestPayload, RequestCancellationResponse, RequestCancellationResponsePayload, RequestCancellationService>(oOutboxMessage, OutboxPatrolUnassigned);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolStatusUpdateOutboxMessage).FullName))
                {
                    // No callback is needed, because UpdatePatrolStatus has already stored the
                    // status locally.
                    oOutboxResult = await Send<PatrolSaveStatus.SaveStatusRequest, PatrolSaveStatus.SaveStatusRequestPayload, PatrolSaveStatus.SaveStatusResponse, PatrolSaveStatus.SaveStatusResponsePayload, PatrolSaveStatus.SaveStatusService>(oOutboxMessage, null);
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolAssignedOutboxMessage).FullName))
                {
                    // Assigned and updated patrols use the same fetch by id and differ only in the
                    // alert type and title passed on.
                    oOutboxResult = await Send<GetPatrolJobByIDRequest, GetPatrolJobByIDRequestPayload, GetPatrolJobByIDResponse, GetPatrolJobByIDResponsePayload, GetPatrolJobByIDService>(oOutboxMessage, (r, c) => OutboxPatrolFetched(r, c, RangerAlertType.NewPatrol, "New Patrol"));
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolUpdatedOutboxMessage).FullName))
                {
                    oOutboxResult = await Send<GetPatrolJobByIDRequest, GetPatrolJobByIDRequestPayload, GetPatrolJobByIDResponse, GetPatrolJobByIDResponsePayload, GetPatrolJobByIDService>(oOutboxMessage, (r, c) => OutboxPatrolFetched(r, c, RangerAlertType.UpdatedPatrol, "Updated Patrol"));
                }
                else if (oOutboxMessage.MessageTypeName.Equals(typeof(PatrolAutoAssignmentRequestOutboxMessage).FullName))
                {
                    // The host's answer carries no jobs, so the assigned patrols are fetched anew.
                    oOutboxResult = await Send<AutoAssignRequest, AutoAssignRequestPayload, AutoAssignResponse, AutoAssignResponsePayload, AutoAssignService>(oOutboxMessage, async (r, c) => { await ExecuteListPatrolJobsBySession(); return true; });
                }
            }

            var bSent = (oOutboxResult != null) ? oOutboxResult.Sent : false;

            // Called for every message, with a null result when the type was not handled.
            await LogAppEvent(oOutboxMessage, oOutboxResult);

            Logger.Trace("[PatrolModel:SendMessage] bSent=" + bSent.ToString());

            return bSent;
        }

        /// <summary>
        /// Sends the stored request. A host rejection or error answer is reported and the message
        /// dropped; on success onSuccess applies the answer locally. A host that could not be
        /// reached leaves the message queued.
        /// </summary>
        protected async Task<OutboxResult> Send<TRequest, TRequestPayload, TResponse, TResponsePayload, TService>(OutboxMessage oOutboxMessage, Func<TResponsePayload, PatrolOutboxContext, Task<bool>> onSuccess)
            where TRequest : RangerRequest<TRequestPayload>, new()
            where TRequestPayload : RangerRequestPayload
            where TResponse : RangerResponse<TResponsePayload>
            where TResponsePayload : RangerResponsePayload
            where TService : RangerService, new()
        {
            bool bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                // A null context was stored as JSON null, which deserializes to null; the fallback
                // gives a context with both ids 0 so the callbacks can read it.
                var oOutboxContext = JsonConvert.DeserializeObject<PatrolOutboxContext>(oOutboxMessage.ContextJson) ?? new PatrolOutboxContext();
                // The stored payload, serialized from a subclass such as
                // PatrolStatusUpdateOutboxMessage, is read back as its service's base payload
                // type.
                var oRequestPayload = JsonConvert.DeserializeObject<TRequestPayload>(oOutboxMessage.MessageJson);

                var oResult = new ExecuteResult<TResponsePayload>();
                var oServiceInvoker = new ServiceInvoker();
                oResult = await oServiceInvoker.InvokeWebServiceMethod<TRequest, TRequestPayload, TResponse, TResponsePayload, TService, TResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
                {
                    // The host took the request; a local fault applying its answer does not
                    // make it send again.
                    if (onSuccess != null)
                    {
                        bool bApplied = await onSuccess(oResponsePayload, oOutboxContext);
                        Logger.Trace("[PatrolModel:Send] bApplied=" + bApplied.ToString());
                    }
                    oExecuteResult.Success = true;
                });
                // Kept so LogAppEvent records the host call even when the message is dropped.
                oMetaData = oResult.TransactionMetaData;

                // The host refused the call, or answered it with an error (a lot patrolled by
                // another driver, a patrol no longer this driver's): sending it again would get
                // the same answer, so it is reported and dropped.
                if ((oResult.IsHostTransactionRejected() == true) || ((oResult.Executed == true) && (oResult.Success == false) && (oResult.ErrorCode > 0)))
                {
                    NotifyHostTransactionRejected(oResult);

                    bSuccess = true; // Remove from the Outbox
                }
                else
                {
                    // Example: Executed true, Success false and ErrorCode 0 is not treated as a
                    // host error, so bSuccess is false and the message is sent again on a later
                    // pass. Success true lets the outbox delete it.
                    bSuccess = oResult.Success;
                }
            }
            catch (Exception oException)
            {
                // A JSON or invoker exception leaves bSuccess false, so the message stays queued
                // and the outbox retries it after its RetryInterval.
                Logger.Trace("[PatrolModel:Send] EXCEPTION E=" + oException.ToString());
            }

            return new OutboxResult(bSuccess, oMetaData);
        }

        /// <summary>
        /// The host took the patrol back unless it still lists it as assigned to this driver.
        /// </summary>
        protected async Task<bool> OutboxPatrolUnassigned(RequestCancellationResponsePayload oResponsePayload, PatrolOutboxContext oOutboxContext)
        {
            bool bSuccess = false;

            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
            if (oPatrolDataModel != null)
            {
                // The job is looked up by the context's patrol id. An answer without it gives
                // null, IsAssignedToThisDriver(null) is false, and the patrol is removed.
                PatrolJobDataObject oJob = oResponsePayload.PatrolJobs?.FirstOrDefault(j => j.PatrolJobID == oOutboxContext.PatrolJobID);
                if (await IsAssignedToThisDriver(oJob) == false)
                {
                    // The id comes from the context, since oJob may be null here.
                    bSuccess = await oPatrolDataModel.DeletePatrol(oOutboxContext.PatrolJobID);
                }
                else
                {
                    // The patrol is still this driver's, so the host's copy is stored, including
                    // its UnassignmentRequested value.
                    bSuccess = await oPatrolDataModel.SavePatrol(PatrolConverter(oJob));
                }
            }

            return bSuccess;
        }

        /// <summary>
        /// Stores a fetched patrol and tells the driver; a job the host no longer has for this
        /// driver is removed.
        /// </summary>
        protected async Task<bool> OutboxPatrolFetched(GetPatrolJobByIDResponsePayload oResponsePayload, PatrolOutboxContext oOutboxContext, RangerAlertType eAlertType, string sTitle)
        {
            bool bSuccess = false;

            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
            if (oPatrolDataModel != null)
            {
                // Only the first job of the answer is used.
                PatrolJobDataObject oJob = oResponsePayload.PatrolJobs?.FirstOrDefault();
                if (await IsAssignedToThisDriver(oJob) == false)
                {
                    // The context's id is used because the answer may hold no job. A job assigned
                    // to someone else or marked deleted is removed the same way.
                    bSuccess = await oPatrolDataModel.DeletePatrol(oOutboxContext.PatrolJobID);
                }
                else
                {
                    bSuccess = await oPatrolDataModel.SavePatrol(PatrolConverter(oJob));

                    IAlertManager<RangerAlertType> oAlertManager;
                    // The alert goes out only after a successful save and when an alert manager is
                    // registered; TryResolve avoids an exception when none is.
                    if (bSuccess && TinyIoCContainer.Current.TryResolve<IAlertManager<RangerAlertType>>(out oAlertManager))
                    {
                        // The body is the lot name, a line break, then the property name.
                        oAlertManager.Notify(sTitle, StringUtilities.ForceString(oJob.LotName) + "\n" + StringUtilities.ForceString(oJob.PropertyName), eAlertType, AlertPriority.Normal, true);
                    }
                }
            }

            return bSuccess;
        }

        #endregion


        /// <summary>
        /// Drops the stored patrols when the session ends.
        /// </summary>
        public async Task<bool> SessionClosed()
        {
            bool bRes = false;

            PatrolDataModel oPatrolDataModel = TinyIoCContainer.Current.Resolve<PatrolDataModel>();
            if (oPatrolDataModel != null)
            {
                // Destroy's result is returned; the method gives false when the data model cannot
                // be resolved.
                bRes = await oPatrolDataModel.Destroy();
            }

            return bRes;
        }
    }
}
