/*
 * Stores the patrols of this device in one SQLite table and reads, saves, updates and deletes them
 * by PatrolJobID or by lot. Each public method takes its connection from GetConnection, and any
 * exception is logged and turned into a fallback result: an empty list, null or false. SavePatrol
 * and UpdatePatrol first find the stored row with QueryPatrolByPatrolJobID. They then write the
 * whole object with UpdateAsync, which matches rows on PatrolInternalID, so that lookup has to
 * come before the write.
 */
using BririDex.Shared.Core.Database;
using SQLite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.Common;

namespace QuameFen.Shared.Core.Database.RalvoBex.Patrols
{
    /// <summary>
    /// Local store for the patrols assigned to this device.
    /// </summary>
    public class PatrolDataModel : RangerDataModel
    {
        public PatrolDataModel() { }
        //##################################################################################################
        //
        // Common Methods
        #region Common

        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            CreateTableResult oResult = await oConn.CreateTableAsync<Patrol>();
            return base.Convert<Patrol>(oResult);
        }

        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            return await oConn.DropTableAsync<Patrol>();
        }

        #endregion

        /// <summary>
        /// Every stored patrol, oldest received first; never null.
        /// </summary>
        public async Task<List<Patrol>> QueryPatrols()
        {
            List<Patrol> oPatrols = null;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                // Oldest ReceivedDate first; patrols with equal dates come back in no set order.
                oPatrols = await oConn.Table<Patrol>().OrderBy(p => p.ReceivedDate).ToListAsync();
            }
            catch (Exception e)
            {
                e.LogError();
            }
            // oPatrols is still null only when the query threw.
            return oPatrols ?? new List<Patrol>();
        }

        /// <summary>
        /// Null when the patrol is not stored.
        /// </summary>
        public async Task<Patrol> QueryPatrolByPatrolJobID(long lPatrolJobID)
        {
            Patrol oPatrol = null;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                // PatrolJobID is indexed but not unique, so this returns the first matching row
                // found.
                oPatrol = await oConn.Table<Patrol>().Where(p => p.PatrolJobID == lPatrolJobID).FirstOrDefaultAsync();
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oPatrol;
        }

        /// <summary>
        /// The patrol of the lot, or null when the lot has none.
        /// </summary>
        public async Task<Patrol> QueryPatrolByLot(long lCompanyLotID)
        {
            Patrol oPatrol = null;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                // A lot with several stored patrols yields just the first match.
                oPatrol = await oConn.Table<Patrol>().Where(p => p.CompanyLotID == lCompanyLotID).FirstOrDefaultAsync();
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oPatrol;
        }

        /// <summary>
        /// Stores the patrol, replacing the stored one with the same PatrolJobID. The device's
        /// request to unassign it is kept.
        /// </summary>
        public async Task<Boolean> SavePatrol(Patrol oPatrol)
        {
            Boolean bSuccess = false;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                Patrol oMatch = await QueryPatrolByPatrolJobID(oPatrol.PatrolJobID);
                if (oMatch != null)
                {
                    // UpdateAsync finds its row by primary key, so the incoming object takes the
                    // stored row's PatrolInternalID in place of whatever it carried.
                    oPatrol.PatrolInternalID = oMatch.PatrolInternalID;
                    // The host's copy knows nothing of the device's unassignment request, so the
                    // stored flag is kept rather than overwritten.
                    oPatrol.UnassignmentRequestedFlag = oMatch.UnassignmentRequestedFlag;
                    // Success means exactly one row changed.
                    bSuccess = (await oConn.UpdateAsync(oPatrol) == 1);
                }
                else
                {
                    // sqlite-net fills the new AutoIncrement PatrolInternalID into oPatrol on
                    // insert.
                    bSuccess = (await oConn.InsertAsync(oPatrol) == 1);
                }
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return bSuccess;
        }

        /// <summary>
        /// True when a stored patrol was removed.
        /// </summary>
        public async Task<Boolean> DeletePatrol(long lPatrolJobID)
        {
            Boolean bSuccess = false;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                // Removes every row with the id; true when at least one went.
                bSuccess = (await oConn.Table<Patrol>().DeleteAsync(p => p.PatrolJobID == lPatrolJobID) > 0);
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return bSuccess;
        }

        public async Task<Boolean> UpdatePatrolStatus(long lPatrolJobID, String sStatus, DateTime dStatusTime)
        {
            // For example, a status code and time of 14:05 overwrite only those two columns; the
            // other columns are written back with their stored values.
            return await UpdatePatrol(lPatrolJobID, p => { p.Status = sStatus; p.StatusTime = dStatusTime; });
        }

        public async Task<Boolean> UpdateUnassignmentRequested(long lPatrolJobID, Boolean bRequested)
        {
            return await UpdatePatrol(lPatrolJobID, p => p.UnassignmentRequestedFlag = bRequested);
        }

        /// <summary>
        /// False when the patrol is not stored.
        /// </summary>
        private async Task<Boolean> UpdatePatrol(long lPatrolJobID, Action<Patrol> oChange)
        {
            Boolean bSuccess = false;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                Patrol oPatrol = await QueryPatrolByPatrolJobID(lPatrolJobID);
                if (oPatrol != null)
                {
                    // The change is made to the fetched row, so the update writes every column,
                    // and the untouched ones keep their stored values.
                    oChange(oPatrol);
                    // False when the update changed no row or more than one.
                    bSuccess = (await oConn.UpdateAsync(oPatrol) == 1);
                }
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return bSuccess;
        }
    }
}
