/*
 * Queues what the LPR assistant collected as a SaveSupplementalDataOutboxMessage through
 * OutboxBackgroundModel.Add, and sends it when the outbox hands it back to SendMessage.
 * SendMessage checks the stored type name and lets OutboxSaveSupplementalData call the host
 * through ServiceInvoker. It then logs an app event with the outcome and returns whether the
 * outbox may delete the message. True covers both a sent message and one the host refused; false
 * keeps the message queued and, in the outbox's pass, holds back the messages behind it.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.Utilities;

using Newtonsoft.Json;

using TinyIoC;

using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.RalvoBex.LprAssistant.OutboxMessages;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.ViolationService.SaveSupplementalData;

namespace QuameFen.Shared.Core.Models.RalvoBex.LprAssistant
{
    /// <summary>
    /// The LPR assistant's data (the plate the officer confirmed, what recognition read and the
    /// pictures) goes to the host through the outbox, which hands it back to SendMessage here.
    /// </summary>
    public class LprAssistantModel : RangerModel, IOutboxSender
    {
        public LprAssistantModel() : base()
        {

        }

        /// <summary>
        /// Queues the data for the host. Returns whether it was queued.
        /// </summary>
        public async Task<bool> AddSupplementalData(string sLicense,
                                                    string sLicenseState,
                                                    string sLocation,
                                                    bool bIsTagged,
                                                    string sDriverNotes,
                                                    string sLprLicense,
                                                    double dLprLicenseConfidence,
                                                    string sLprLicenseState,
                                                    double dLprLicenseStateConfidence,
                                                    int iLprImageIndex,
                                                    List<string> oImages)
        {
            bool bSuccess = false;

            try
            {
                var oRequestPayload = new SaveSupplementalDataOutboxMessage();
                // The session id is taken when the data is queued, so the stored message carries
                // that session whenever it is sent.
                oRequestPayload.SessionID = await GetConfigurationValue<long>("SessionID");
                oRequestPayload.License = sLicense;
                oRequestPayload.LicenseState = sLicenseState;
                oRequestPayload.Location = sLocation;
                oRequestPayload.IsTagged = bIsTagged;
                oRequestPayload.DriverNotes = sDriverNotes;
                oRequestPayload.LprLicense = sLprLicense;
                oRequestPayload.LprLicenseConfidence = dLprLicenseConfidence;
                oRequestPayload.LprLicenseState = sLprLicenseState;
                oRequestPayload.LprLicenseStateConfidence = dLprLicenseStateConfidence;
                oRequestPayload.LprImageIndex = iLprImageIndex;
                // A null image list is stored as an empty one, so the JSON holds an empty array
                // rather than null.
                oRequestPayload.Images = oImages ?? new List<string>();

                var oOutboxBackgroundModel = TinyIoCContainer.Current.Resolve<OutboxBackgroundModel>();
                if (oOutboxBackgroundModel != null)
                {
                    // No context is passed, so Add stores it as JSON null. Add waits for the
                    // insert, so the answer reflects whether the row was written.
                    bSuccess = oOutboxBackgroundModel.Add(oRequestPayload, null);
                }
            }
            catch (Exception oException)
            {
                // Failures reading the session id or resolving the outbox land here, and the
                // method returns false.
                Logger.Trace("[LprAssistantModel:AddSupplementalData] EXCEPTION E=" + oException.ToString());
            }

            Logger.Trace("[LprAssistantModel:AddSupplementalData] bSuccess=" + bSuccess.ToString());

            return bSuccess;
        }

        public async Task<bool> SendMessage(OutboxMessage oOutboxMessage)
        {
            OutboxResult oOutboxResult = null;

            Logger.Trace("[LprAssistantModel:SendMessage] oOutboxMessage=" + StringUtilities.ForceString(oOutboxMessage));

            // Only this payload type is handled. A null message or any other type name leaves
            // oOutboxResult null, so bSent is false and the message stays queued.
            if ((oOutboxMessage != null) && oOutboxMessage.MessageTypeName.Equals(typeof(SaveSupplementalDataOutboxMessage).FullName))
            {
                oOutboxResult = await OutboxSaveSupplementalData(oOutboxMessage);
            }

            var bSent = (oOutboxResult != null) ? oOutboxResult.Sent : false;

            // Called for every message, with a null result when the type was not handled.
            await LogAppEvent(oOutboxMessage, oOutboxResult);

            Logger.Trace("[LprAssistantModel:SendMessage] bSent=" + bSent.ToString());

            return bSent;
        }

        /// <summary>
        /// A host rejection or error answer is reported and the message dropped, as sending it
        /// again would get the same answer; a host that could not be reached leaves it queued.
        /// </summary>
        protected async Task<OutboxResult> OutboxSaveSupplementalData(OutboxMessage oOutboxMessage)
        {
            bool bSuccess = false;
            TransactionMetaData oMetaData = null;

            try
            {
                // The stored class derives from SaveSupplementalDataRequestPayload, so the
                // deserialized object serves directly as the request payload.
                var oRequestPayload = JsonConvert.DeserializeObject<SaveSupplementalDataOutboxMessage>(oOutboxMessage.MessageJson);

                var oResult = new ExecuteResult<SaveSupplementalDataResponsePayload>();
                var oServiceInvoker = new ServiceInvoker();
                oResult = await oServiceInvoker.InvokeWebServiceMethod<SaveSupplementalDataRequest, SaveSupplementalDataRequestPayload, SaveSupplementalDataResponse, SaveSupplementalDataResponsePayload, SaveSupplementalDataService, SaveSupplementalDataResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
                {
                    // The answer carries nothing to store, so reaching this callback counts as
                    // success.
                    oExecuteResult.Success = true;
                });
                // The metadata is kept so the app event is logged even for a message that is
                // dropped.
                oMetaData = oResult.TransactionMetaData;

                if ((oResult.IsHostTransactionRejected() == true) || ((oResult.Executed == true) && (oResult.Success == false) && (oResult.ErrorCode > 0)))
                {
                    NotifyHostTransactionRejected(oResult);

                    bSuccess = true; // Remove from the Outbox
                }
                else
                {
                    // Example: Executed true, Success false and ErrorCode 0 is neither a rejection
                    // nor a positive error code, so bSuccess stays false and the message is sent
                    // again later. With ErrorCode 3 the branch above would have dropped it
                    // instead.
                    bSuccess = oResult.Success;
                }
            }
            catch (Exception oException)
            {
                // A JSON or invoker exception returns not sent with no metadata, so the message
                // stays for the next pass.
                Logger.Trace("[LprAssistantModel:OutboxSaveSupplementalData] EXCEPTION E=" + oException.ToString());
            }

            Logger.Trace("[LprAssistantModel:OutboxSaveSupplementalData] bSuccess=" + bSuccess.ToString());

            return new OutboxResult(bSuccess, oMetaData);
        }
    }
}
