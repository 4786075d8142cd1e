/*
 * Keeps user alerts as rows of the AppAlert table on the shared SQLite connection. Each public
 * call first gets the connection from the base class, which creates the table on this model's
 * first use, then inserts or reads. Errors inside a call are logged and become false or an empty
 * list.
 */
using BririDex.Shared.Core.Database;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.Common;

namespace QuameFen.Shared.Core.Database.Common.AppAlerts
{
    /// <summary>
    /// Local store for the alerts shown to the user.
    /// </summary>
    public class AppAlertDataModel : RangerDataModel
    {
        public AppAlertDataModel() { }
        //##################################################################################################
        //
        // Common Methods
        #region Common

        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            // Called by the base class's GetConnection under its initialize lock, once per model
            // until Destroy drops the table; Convert wraps the result under the AppAlert type.
            CreateTableResult oResult = await oConn.CreateTableAsync<AppAlert>();
            return base.Convert<AppAlert>(oResult);
        }

        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            return await oConn.DropTableAsync<AppAlert>();
        }

        #endregion

        /// <summary>
        /// Stores the alert with the time now.
        /// </summary>
        public async Task<Boolean> InsertAppAlert(String sTitle, String sMessage)
        {
            Boolean bSuccess = false;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                AppAlert oAppAlert = new AppAlert() { Title = sTitle, Message = sMessage, CreatedDate = DateTime.Now };
                // InsertAsync returns the number of rows added, so exactly one means the alert was
                // stored; a fault leaves the result false.
                bSuccess = (await oConn.InsertAsync(oAppAlert) == 1);
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return bSuccess;
        }

        /// <summary>
        /// Every stored alert, newest first; never null.
        /// </summary>
        public async Task<List<AppAlert>> QueryAppAlerts()
        {
            List<AppAlert> oAppAlerts = null;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                // Alerts with the same CreatedDate fall back to the internal ID, so the one
                // inserted later still comes first.
                oAppAlerts = await oConn.Table<AppAlert>().OrderByDescending(a => a.CreatedDate).ThenByDescending(a => a.AppAlertInternalID).ToListAsync();
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oAppAlerts ?? new List<AppAlert>();
        }
    }
}
