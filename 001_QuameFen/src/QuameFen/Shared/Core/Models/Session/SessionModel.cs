/*
 * Manages the device's login session through configuration values: Login sends the credentials to
 * the host through ServiceInvoker, whose success callback StoreSession writes the session fields,
 * and only after that does LoadSessionData fetch lots, properties, patrols and drop lots and a
 * login message go out. The stored SessionID is the shared state that CheckLogin reads; a positive
 * value means logged in, and Logout writes 0. CheckLogout asks the outbox model how many messages
 * are still pending. Logout has every model drop its session data, zeroes the session keys and
 * selections, and publishes a logout message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;

using TinyIoC;

using QuameFen.Shared.Core.Messenger;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.RalvoBex.AssignedSpaces;
using QuameFen.Shared.Core.Models.RalvoBex.LicensePlates;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.LotService.ListDropLotsBySession;
using QuameFen.Shared.Core.WebServices.RalvoBex.SecurityService.Validate;

namespace QuameFen.Shared.Core.Models.Session
{
    /// <summary>
    /// The driver's session: log in through the host, keep the session in configuration, and end
    /// it again, which is refused while the outbox still holds messages for the host.
    /// </summary>
    public class SessionModel : RangerModel
    {
        public SessionModel() : base()
        {

        }

        /// <summary>
        /// Logs in. On success the session is stored, the company's lots, properties, drop lots
        /// and this driver's patrols are fetched into the device, and a new login is announced.
        /// </summary>
        public async Task<ExecuteResult<ValidateResponsePayload>> Login(string sUsername, string sPassword, SessionClientType eClientType)
        {
            var oResult = new ExecuteResult<ValidateResponsePayload>();

            Logger.Trace("[SessionModel:Login] sUsername=" + sUsername + " eClientType=" + eClientType.ToString());

            try
            {
                var oRequestPayload = new ValidateRequestPayload
                {
                    username = sUsername,
                    password = sPassword,
                    clientType = (int)eClientType
                };

                var oServiceInvoker = new ServiceInvoker();
                // ServiceInvoker fills and returns this same object, and it runs the callback only
                // when the host's ErrorCode is 0. Success therefore becomes true only when
                // StoreSession stored a positive SessionID. It stays as ExecuteResult initialises
                // it when the host is unreachable or refuses the login.
                oResult = await oServiceInvoker.InvokeWebServiceMethod<ValidateRequest, ValidateRequestPayload, ValidateResponse, ValidateResponsePayload, ValidateService, ValidateResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
                {
                    oExecuteResult.Success = await StoreSession(oResponsePayload);
                });

                if (oResult.Success == true)
                {
                    // Session data is loaded only once the session is stored, because
                    // ExecuteListDropLotsBySession reads SessionID from configuration for its
                    // request.
                    await LoadSessionData();

                    SessionEventMessage oMessage = new SessionEventMessage();
                    oMessage.SessionEvent = SessionEvent.Login;
                    oMessage.LoginSessionType = LoginSessionType.New;
                    oMessage.PublishAsync();
                }
            }
            catch (Exception oException)
            {
                // Any exception, including one thrown by the callback or by LoadSessionData, is
                // only logged. oResult is still the object ServiceInvoker was filling, so whatever
                // it had set is returned.
                Logger.Trace("[SessionModel:Login] EXCEPTION E=" + oException.ToString());
            }

            Logger.Trace("[SessionModel:Login] oResult=" + oResult?.ToString());

            return oResult;
        }

        protected async Task<bool> StoreSession(ValidateResponsePayload oResponsePayload)
        {
            bool bSuccess = false;

            SessionContextDataObject oContext = oResponsePayload?.Context;
            // A reply with no context, or with a SessionID of 0 or less, stores nothing and
            // returns false, which leaves Login unsuccessful.
            if ((oContext != null) && (oContext.SessionID > 0))
            {
                // The first write assigns and each later one uses &=, which does not
                // short-circuit. Every key is written even after an earlier write failed, and the
                // result is true only if all ten writes succeeded.
                bSuccess = await SetConfigurationValue("SessionID", oContext.SessionID);
                bSuccess &= await SetConfigurationValue("CompanyID", oContext.CompanyID);
                bSuccess &= await SetConfigurationValue("Username", oContext.Username);
                bSuccess &= await SetConfigurationValue("SessionCredentialsType", oContext.SessionCredentialsType);
                bSuccess &= await SetConfigurationValue("DriverNumber", oContext.DriverNumber);
                bSuccess &= await SetConfigurationValue("TruckNumber", oContext.TruckNumber);

                // The cloud storage account the pictures are uploaded to.
                DropboxCredentialsDataObject oDropbox = oResponsePayload.Dropbox;
                // With no Dropbox object in the reply, each of the four Dropbox keys is written
                // with null.
                bSuccess &= await SetConfigurationValue("DropboxRefreshToken", oDropbox?.RefreshToken);
                bSuccess &= await SetConfigurationValue("DropboxAccessToken", oDropbox?.AccessToken);
                bSuccess &= await SetConfigurationValue("DropboxToken", oDropbox?.Token);
                bSuccess &= await SetConfigurationValue("DropboxTokenSecret", oDropbox?.TokenSecret);
            }

            Logger.Trace("[SessionModel:StoreSession] bSuccess=" + bSuccess.ToString());

            return bSuccess;
        }

        /// <summary>
        /// Fetches what the session works on. A list that cannot be fetched now is only logged;
        /// the session stands and the screens refresh their lists later.
        /// </summary>
        protected async Task LoadSessionData()
        {
            // The four fetches run one after another. A failed result does not stop the next
            // fetch, and none of the results changes what Login returns.
            var oLots = await new PropertyModel().ExecuteListLotsBySession();
            var oProperties = await new PropertyModel().ExecuteListPropertiesBySession();
            var oPatrols = await new PatrolModel().ExecuteListPatrolJobsBySession();
            var oDropLots = await ExecuteListDropLotsBySession();

            Logger.Trace("[SessionModel:LoadSessionData] lots=" + oLots.Success.ToString() + " properties=" + oProperties.Success.ToString() + " patrols=" + oPatrols.Success.ToString() + " dropLots=" + oDropLots.Success.ToString());
        }

        /// <summary>
        /// Fetches the tow company's drop lots and stores them for GetLots.
        /// </summary>
        public async Task<ExecuteResult<ListDropLotsBySessionResponsePayload>> ExecuteListDropLotsBySession()
        {
            var oResult = new ExecuteResult<ListDropLotsBySessionResponsePayload>();

            try
            {
                // Without a stored session this reads 0, and the request goes out with SessionID
                // 0.
                var oRequestPayload = new ListDropLotsBySessionRequestPayload
                {
                    SessionID = await GetConfigurationValue<long>("SessionID")
                };

                var oServiceInvoker = new ServiceInvoker();
                oResult = await oServiceInvoker.InvokeWebServiceMethod<ListDropLotsBySessionRequest, ListDropLotsBySessionRequestPayload, ListDropLotsBySessionResponse, ListDropLotsBySessionResponsePayload, ListDropLotsBySessionService, ListDropLotsBySessionResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
                {
                    // A reply without DropLots stores an empty list, which replaces the earlier
                    // one. Only ID and Description are kept, so an entry with ID 12 and
                    // Description "North yard" becomes Lot { ID = 12, Description = "North yard"
                    // }.
                    List<Types.Lot> oDropLots = (oResponsePayload.DropLots ?? new List<DropLotDataObject>()).Select(o => new Types.Lot { ID = o.ID, Description = o.Description }).ToList();
                    // Success depends on the store write alone. When the host returns a nonzero
                    // ErrorCode this callback does not run, and the stored list is left as it was.
                    oExecuteResult.Success = await SetConfigurationValue(DROP_LOTS_KEY, oDropLots);
                });
            }
            catch (Exception oException)
            {
                Logger.Trace("[SessionModel:ExecuteListDropLotsBySession] EXCEPTION E=" + oException.ToString());
            }

            return oResult;
        }

        /// <summary>
        /// True while a session is stored.
        /// </summary>
        public async Task<bool> CheckLogin()
        {
            long lSessionID = await GetConfigurationValue<long>("SessionID");

            Logger.Trace("[SessionModel:CheckLogin] lSessionID=" + lSessionID.ToString());

            // Any positive ID counts as logged in without asking the host; after Logout the value
            // is 0, so this returns false.
            return lSessionID > 0;
        }

        /// <summary>
        /// False while the outbox holds messages (or cannot be read): they still need the session.
        /// </summary>
        public async Task<bool> CheckLogout()
        {
            // Starting at -1 means that without an outbox model the answer is false, so logout is
            // refused when the count is unknown.
            int iPending = -1;

            var oOutboxBackgroundModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
            if (oOutboxBackgroundModel != null)
            {
                iPending = await oOutboxBackgroundModel.GetPendingMessageCount();
            }

            Logger.Trace("[SessionModel:CheckLogout] iPending=" + iPending.ToString());

            // Only an exact count of 0 allows logout; for example, 3 pending messages give false.
            return iPending == 0;
        }

        /// <summary>
        /// Ends the session on the device: each model drops its stored data, the session and the
        /// selections are cleared, and the logout is announced.
        /// </summary>
        public async Task<bool> Logout()
        {
            bool bSuccess = true;

            // Every model's SessionClosed runs even when an earlier one reported failure, because
            // &= on bool evaluates both sides.
            bSuccess &= await new PatrolModel().SessionClosed();
            bSuccess &= await new PropertyModel().SessionClosed();
            bSuccess &= await new AssignedSpaceModel().SessionClosed();
            bSuccess &= await new ViolationModel().SessionClosed();
            bSuccess &= await new LicensePlateModel().SessionClosed();

            // Logout does not consult CheckLogout and clears the session whatever the outbox
            // holds. SessionID 0 is the value CheckLogin reads as logged out.
            bSuccess &= await SetConfigurationValue("SessionID", 0L);
            bSuccess &= await SetConfigurationValue("CompanyID", 0L);
            bSuccess &= await SetConfigurationValue("SessionCredentialsType", 0);
            // The selected patrol job and lot are reset to PatrolModel.INVALID_ID, so a later
            // session starts with neither one selected.
            bSuccess &= await SetConfigurationValue("PPPatrolJobID", PatrolModel.INVALID_ID);
            bSuccess &= await SetConfigurationValue("PPCompanyLotID", PatrolModel.INVALID_ID);
            // Writing null in place of the list discards the drop lots that
            // ExecuteListDropLotsBySession stored.
            bSuccess &= await SetConfigurationValue<List<Types.Lot>>(DROP_LOTS_KEY, null);

            SessionEventMessage oMessage = new SessionEventMessage();
            oMessage.SessionEvent = SessionEvent.Logout;
            // The message goes out after every key write has been awaited, so any handler that
            // reads configuration sees the session already ended. It is published even when some
            // step reported failure.
            oMessage.PublishAsync();

            Logger.Trace("[SessionModel:Logout] bSuccess=" + bSuccess.ToString());

            return bSuccess;
        }
    }
}
