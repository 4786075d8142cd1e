using BririDex.Shared.Core.Database;
using QuameFen.Shared.Common.Diagnostics;
using QuameFen.Shared.Common.Extensions;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace QuameFen.Shared.Core.Database.Common
{
    /// <summary>
    /// Base of every data model. A model's tables are created on its first use of the shared
    /// connection, and dropped again by Destroy, after which the next use creates them anew.
    /// </summary>
    public abstract class RangerDataModel
    {
        //##################################################################################################
        //
        // Tables
        #region Tables

        protected abstract Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn);

        protected abstract Task<int> DropTables(SQLiteAsyncConnection oConn);

        protected CreateTablesResult Convert<T>(CreateTableResult oResult)
        {
            CreateTablesResult oResults = new CreateTablesResult();
            oResults.Results[typeof(T)] = oResult;
            return oResults;
        }

        /// <summary>
        /// The shared connection, with this model's tables in place.
        /// </summary>
        protected async Task<SQLiteAsyncConnection> GetConnection()
        {
            DatabaseManager oManager = DatabaseManager.Current;
            using (await oManager.InitializeLock.LockWithAutoReleaseAsync())
            {
                if (oManager.InitializedDataModels.Contains(GetType()) == false)
                {
                    await CreateTables(oManager.Connection);
                    oManager.InitializedDataModels.Add(GetType());
                }
            }
            return oManager.Connection;
        }

        /// <summary>
        /// Drops this model's tables and their rows.
        /// </summary>
        public async Task<Boolean> Destroy()
        {
            Boolean bSuccess = false;
            try
            {
                DatabaseManager oManager = DatabaseManager.Current;
                using (await oManager.InitializeLock.LockWithAutoReleaseAsync())
                {
                    await DropTables(oManager.Connection);
                    oManager.InitializedDataModels.Remove(GetType());
                }
                bSuccess = true;
            }
            catch (Exception e)
            {
                e.LogError();
            }
            Logger.Trace("[" + GetType().Name + ":Destroy] bSuccess=" + bSuccess.ToString());
            return bSuccess;
        }

        #endregion

        //##################################################################################################
        //
        // Rows
        #region Rows

        /// <summary>
        /// Converts every item and inserts the rows in one transaction; returns the rows inserted.
        /// </summary>
        protected async Task<Int32> BulkInsert<T>(List<T> oItems, Func<T, BaseTable> oConverter)
        {
            List<BaseTable> oRows = new List<BaseTable>();
            foreach (T oItem in oItems)
            {
                oRows.Add(oConverter(oItem));
            }

            SQLiteAsyncConnection oConn = await GetConnection();
            return await oConn.InsertAllAsync(oRows, true);
        }

        protected async Task<Boolean> Delete<T>(Expression<Func<T, bool>> oPredicate) where T : new()
        {
            Boolean bSuccess = false;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                await oConn.Table<T>().DeleteAsync(oPredicate);
                bSuccess = true;
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return bSuccess;
        }

        /// <summary>
        /// Rows matching every filter, sorted by the sort expressions in order, each in the
        /// direction at the same place in bAscending. Null on a fault.
        /// </summary>
        protected async Task<List<T>> Query<T, TKey>(List<Expression<Func<T, bool>>> oFilters, List<Expression<Func<T, TKey>>> oSorts, List<Boolean> bAscending) where T : new()
        {
            List<T> oRows = null;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                AsyncTableQuery<T> oQuery = oConn.Table<T>();
                foreach (Expression<Func<T, bool>> oFilter in oFilters)
                {
                    oQuery = oQuery.Where(oFilter);
                }
                for (int i = 0; i < oSorts.Count; i++)
                {
                    if (i == 0)
                    {
                        oQuery = bAscending[i] ? oQuery.OrderBy(oSorts[i]) : oQuery.OrderByDescending(oSorts[i]);
                    }
                    else
                    {
                        oQuery = bAscending[i] ? oQuery.ThenBy(oSorts[i]) : oQuery.ThenByDescending(oSorts[i]);
                    }
                }
                oRows = await oQuery.ToListAsync();
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oRows;
        }

        #endregion
    }
}
