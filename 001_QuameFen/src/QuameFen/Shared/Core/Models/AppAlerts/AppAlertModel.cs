/*
 * Stores and reads the driver's alert history through an AppAlertDataModel that is resolved from
 * the TinyIoC container on each call, so the model keeps no state of its own. Add and GetAppAlerts
 * both catch any exception into a trace line: a failed insert reports false, and a failed or
 * unresolved query yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;

using TinyIoC;

using QuameFen.Shared.Core.Database.Common.AppAlerts;
using QuameFen.Shared.Core.Models.Common;

namespace QuameFen.Shared.Core.Models.AppAlerts
{
    /// <summary>
    /// The alerts shown to the driver that are kept for the Recent Alerts screen.
    /// </summary>
    public class AppAlertModel : RangerModel
    {
        public AppAlertModel() : base()
        {

        }

        /// <summary>
        /// Returns false when the data model is not resolved or the insert throws; the outcome is
        /// traced either way.
        /// </summary>
        public async Task<bool> Add(string sTitle, string sMessage)
        {
            bool bSuccess = false;

            try
            {
                var oAppAlertDataModel = TinyIoCContainer.Current.Resolve<AppAlertDataModel>();
                if (oAppAlertDataModel != null)
                {
                    bSuccess = await oAppAlertDataModel.InsertAppAlert(sTitle, sMessage);
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[AppAlertModel:Add] EXCEPTION E=" + oException.ToString());
            }

            Logger.Trace("[AppAlertModel:Add] bSuccess=" + bSuccess.ToString());

            return bSuccess;
        }

        /// <summary>
        /// Newest first; never null.
        /// </summary>
        public async Task<List<AppAlert>> GetAppAlerts()
        {
            List<AppAlert> oAppAlerts = null;

            try
            {
                var oAppAlertDataModel = TinyIoCContainer.Current.Resolve<AppAlertDataModel>();
                if (oAppAlertDataModel != null)
                {
                    oAppAlerts = await oAppAlertDataModel.QueryAppAlerts();
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[AppAlertModel:GetAppAlerts] EXCEPTION E=" + oException.ToString());
            }

            // A null list, left by an unresolved data model or a caught exception, becomes an
            // empty one so callers can iterate without a check.
            return oAppAlerts ?? new List<AppAlert>();
        }
    }
}
