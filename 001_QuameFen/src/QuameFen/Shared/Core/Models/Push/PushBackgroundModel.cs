using System;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Core.Utilities;

using TinyIoC;

using QuameFen.Shared.Core.Communication.SignalR.Messages;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Properties;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.CommsService.TransferNotificationToDevice;

namespace QuameFen.Shared.Core.Models.Push
{
    /// <summary>
    /// Acts on the notices the host pushes: each names what changed, and the change itself is
    /// fetched the way the models fetch it (a violation or patrol through the outbox, the lots and
    /// a driver notification by a direct call).
    /// </summary>
    public class PushBackgroundModel : RangerBackgroundModel
    {
        public PushBackgroundModel() : base()
        {

        }

        /// <summary>
        /// Handles one notice; lID is the violation, patrol job or notification it names. Returns
        /// whether it was handled (a fetch queued or made).
        /// </summary>
        public async Task<bool> Receive(SignalRMessageType eMessageType, long lID)
        {
            bool bHandled = false;

            Logger.Trace("[PushBackgroundModel:Receive] eMessageType=" + eMessageType.ToString() + " lID=" + lID.ToString());

            try
            {
                switch (eMessageType)
                {
                    case SignalRMessageType.RalvoBexViolationUpdated:
                        bHandled = await new ViolationModel().EnqueueViolationUpdated(lID);
                        break;

                    case SignalRMessageType.RalvoBexSpotterJobAssigned:
                        bHandled = new PatrolModel().EnqueuePatrolAssigned(lID);
                        break;

                    case SignalRMessageType.RalvoBexSpotterJobUpdated:
                    case SignalRMessageType.RalvoBexSpotterJobUnassigned:
                        // The fetch removes a patrol the host no longer has for this driver.
                        bHandled = new PatrolModel().EnqueuePatrolUpdated(lID);
                        break;

                    case SignalRMessageType.RalvoBexTowCompanyLotsUpdated:
                        bHandled = (await new PropertyModel().ExecuteListLotsBySession()).Success;
                        break;

                    case SignalRMessageType.RalvoBexSpotterNotification:
                        bHandled = await TransferNotificationToDevice(lID);
                        break;

                    case SignalRMessageType.Ping:
                    case SignalRMessageType.Ack:
                        bHandled = true;
                        break;
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[PushBackgroundModel:Receive] EXCEPTION E=" + oException.ToString());
            }

            Logger.Trace("[PushBackgroundModel:Receive] bHandled=" + bHandled.ToString());

            return bHandled;
        }

        /// <summary>
        /// Fetches the notification and shows it to the driver.
        /// </summary>
        protected async Task<bool> TransferNotificationToDevice(long lMessageID)
        {
            var oResult = new ExecuteResult<TransferNotificationToDeviceResponsePayload>();

            var oRequestPayload = new TransferNotificationToDeviceRequestPayload();
            oRequestPayload.ID = lMessageID;

            var oServiceInvoker = new ServiceInvoker();
            oResult = await oServiceInvoker.InvokeWebServiceMethod<TransferNotificationToDeviceRequest, TransferNotificationToDeviceRequestPayload, TransferNotificationToDeviceResponse, TransferNotificationToDeviceResponsePayload, TransferNotificationToDeviceService, TransferNotificationToDeviceResponsePayload>(oRequestPayload, oResult, async (oResponsePayload, oExecuteResult) =>
            {
                MessageDataObject oMessage = oResponsePayload.Message;

                IAlertManager<RangerAlertType> oAlertManager;
                if ((oMessage != null) && TinyIoCContainer.Current.TryResolve<IAlertManager<RangerAlertType>>(out oAlertManager))
                {
                    AlertPriority ePriority = "High".Equals(oMessage.Priority, StringComparison.OrdinalIgnoreCase) ? AlertPriority.High : AlertPriority.Normal;
                    bool bAudible = "true".Equals(oMessage.Alert, StringComparison.OrdinalIgnoreCase);

                    oAlertManager.Notify("Message from " + StringUtilities.ForceString(oMessage.From, "Dispatch"), StringUtilities.ForceString(oMessage.Message), RangerAlertType.TimedAndLogged, ePriority, bAudible);
                }

                oExecuteResult.Success = (oMessage != null);
            });

            Logger.Trace("[PushBackgroundModel:TransferNotificationToDevice] oResult=" + oResult?.ToString());

            return oResult.Success;
        }
    }
}
