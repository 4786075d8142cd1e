/*
 * Writes and reads the app event log through an AppEventDataModel that is resolved from the
 * TinyIoC container on every call; the model keeps no state. Add passes title, message, category
 * and priority straight to InsertAppEvent, and GetAppEvents passes the minimum priority to
 * QueryAppEvents. Both catch any exception into a trace line, so a failure reads as false or as an
 * empty list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;

using TinyIoC;

using QuameFen.Shared.Core.Database.Common.AppEvents;

namespace QuameFen.Shared.Core.Models.AppEvents
{
    /// <summary>
    /// The app's event log (outbox sends, updates that could not be applied), kept for the
    /// Advanced screen.
    /// </summary>
    public class AppEventModel
    {
        public AppEventModel()
        {

        }

        /// <summary>
        /// Unlike AppAlertModel.Add, only an exception is traced here; an insert that returns false
        /// leaves no trace line.
        /// </summary>
        public async Task<bool> Add(string sTitle, string sMessage, AppEventCategoryType eCategory, AppEventPriorityType ePriority)
        {
            bool bSuccess = false;

            try
            {
                var oAppEventDataModel = TinyIoCContainer.Current.Resolve<AppEventDataModel>();
                if (oAppEventDataModel != null)
                {
                    bSuccess = await oAppEventDataModel.InsertAppEvent(sTitle, sMessage, eCategory, ePriority);
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[AppEventModel:Add] EXCEPTION E=" + oException.ToString());
            }

            return bSuccess;
        }

        /// <summary>
        /// Newest first, only events of at least the given priority; never null.
        /// </summary>
        public async Task<List<AppEvent>> GetAppEvents(AppEventPriorityType eMinimumPriority = AppEventPriorityType.Verbose)
        {
            // Stays null when the data model is not resolved or the query throws; the return below
            // swaps that for an empty list.
            List<AppEvent> oAppEvents = null;

            try
            {
                var oAppEventDataModel = TinyIoCContainer.Current.Resolve<AppEventDataModel>();
                if (oAppEventDataModel != null)
                {
                    oAppEvents = await oAppEventDataModel.QueryAppEvents(eMinimumPriority);
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[AppEventModel:GetAppEvents] EXCEPTION E=" + oException.ToString());
            }

            return oAppEvents ?? new List<AppEvent>();
        }
    }
}
