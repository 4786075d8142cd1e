/*
 * Keeps the app event log as rows of the AppEvent table on the shared SQLite connection. Each
 * public call gets the connection through the base class, which creates the table on this model's
 * first use. Inserts report success as a bool, reads filter by a minimum priority, and errors are
 * logged instead of thrown.
 */
using BririDex.Shared.Core.Database;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.Common;

namespace QuameFen.Shared.Core.Database.Common.AppEvents
{
    /// <summary>
    /// Local store for the app event log.
    /// </summary>
    public class AppEventDataModel : RangerDataModel
    {
        public AppEventDataModel() { }
        //##################################################################################################
        //
        // Common Methods
        #region Common

        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            // Runs from the base class's GetConnection under its initialize lock, on first use and
            // again after Destroy has dropped the table.
            CreateTableResult oResult = await oConn.CreateTableAsync<AppEvent>();
            return base.Convert<AppEvent>(oResult);
        }

        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            return await oConn.DropTableAsync<AppEvent>();
        }

        #endregion

        /// <summary>
        /// Stores the event with the time now.
        /// </summary>
        public async Task<Boolean> InsertAppEvent(String sTitle, String sMessage, AppEventCategoryType eCategory, AppEventPriorityType ePriority)
        {
            Boolean bSuccess = false;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                AppEvent oAppEvent = new AppEvent() { Title = sTitle, Message = sMessage, Category = eCategory, Priority = ePriority, CreatedDate = DateTime.Now };
                // True only when InsertAsync reports exactly one row added; a fault leaves it
                // false.
                bSuccess = (await oConn.InsertAsync(oAppEvent) == 1);
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return bSuccess;
        }

        /// <summary>
        /// The events of at least the given priority, newest first; never null.
        /// </summary>
        public async Task<List<AppEvent>> QueryAppEvents(AppEventPriorityType eMinimumPriority)
        {
            List<AppEvent> oAppEvents = null;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                // The priority test runs on the stored numbers: a minimum of 2 keeps rows stored
                // with 2 or higher. Events with equal CreatedDate values are ordered by internal
                // ID, with the latest insert first.
                oAppEvents = await oConn.Table<AppEvent>().Where(a => a.Priority >= eMinimumPriority).OrderByDescending(a => a.CreatedDate).ThenByDescending(a => a.AppEventInternalID).ToListAsync();
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oAppEvents ?? new List<AppEvent>();
        }
    }
}
