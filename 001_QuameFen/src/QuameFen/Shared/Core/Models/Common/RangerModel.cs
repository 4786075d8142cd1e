using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.Alert;

using TinyIoC;

using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Models.AppEvents;
using QuameFen.Shared.Core.Models.LotManager;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.UI.Alert;

namespace QuameFen.Shared.Core.Models.Common
{
    /// <summary>
    /// Base of the app's models: configuration values, the drop lots, and the reporting every
    /// outbox sender shares.
    /// </summary>
    public class RangerModel : ConfigurationModel
    {
        public RangerModel() : base()
        {

        }

        /// <summary>
        /// The tow company's drop lots.
        /// </summary>
        public Task<List<Types.Lot>> GetLots()
        {
            return GetLots(null);
        }

        /// <summary>
        /// Records one outbox send in the app event log: a sent message is informative, one left
        /// in the outbox (or with no result) is critical.
        /// </summary>
        public async Task LogAppEvent(OutboxMessage oOutboxMessage, OutboxResult oOutboxResult)
        {
            try
            {
                bool bSent = (oOutboxResult != null) && oOutboxResult.Sent;
                string sTitle = "Outbox " + (oOutboxMessage?.MessageTypeName ?? "NULL");
                string sMessage = "bSent=" + bSent.ToString();
                if (oOutboxResult?.TransactionMetaData != null)
                {
                    sMessage += "\n" + oOutboxResult.TransactionMetaData.ToString();
                }

                var oAppEventModel = new AppEventModel();
                await oAppEventModel.Add(sTitle, sMessage, AppEventCategoryType.Communication, bSent ? AppEventPriorityType.Informative : AppEventPriorityType.Critical);
            }
            catch (Exception oException)
            {
                Logger.Trace("[RangerModel:LogAppEvent] EXCEPTION E=" + oException.ToString());
            }
        }

        /// <summary>
        /// Tells the driver that the host refused a transaction for good; the message is dropped
        /// from the outbox by the caller.
        /// </summary>
        public void NotifyHostTransactionRejected<T>(ExecuteResult<T> oResult)
        {
            Logger.Trace("[RangerModel:NotifyHostTransactionRejected] oResult=" + oResult?.ToString());

            IAlertManager<RangerAlertType> oAlertManager;
            if (TinyIoCContainer.Current.TryResolve<IAlertManager<RangerAlertType>>(out oAlertManager))
            {
                string sMessage = "The server rejected a transaction.";
                if (!string.IsNullOrEmpty(oResult?.ErrorMessage))
                {
                    sMessage += "\n\nReason: " + oResult.ErrorMessage;
                }

                oAlertManager.Notify("Transaction Rejected", sMessage, RangerAlertType.TimedAndLogged, AlertPriority.High, true);
            }
        }
    }
}
