/*
 * Keeps the vehicle makes and models in one local SQLite table of VehicleMakeModel rows, created
 * and dropped through the two table overrides. Populate replaces the whole table in one pass: it
 * deletes first and bulk inserts second. QueryMakes and QueryModels read the rows back as sorted
 * string lists for two-step pickers. Errors are logged and never thrown, so callers get false or
 * an empty list instead.
 */
using BririDex.Shared.Core.Database;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.Common;

namespace QuameFen.Shared.Core.Database.VehicleMakesModels
{
    /// <summary>
    /// Local store for the vehicle makes and their models.
    /// </summary>
    public class VehicleMakeModelDataModel : RangerDataModel
    {
        public VehicleMakeModelDataModel() { }
        //##################################################################################################
        //
        // Common Methods
        #region Common

        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            CreateTableResult oResult = await oConn.CreateTableAsync<VehicleMakeModel>();
            return base.Convert<VehicleMakeModel>(oResult);
        }

        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            return await oConn.DropTableAsync<VehicleMakeModel>();
        }

        /// <summary>
        /// Replaces every stored make and model with those of the list. True when all were
        /// inserted.
        /// </summary>
        public async Task<Boolean> Populate<T>(List<T> oItems, Func<T, VehicleMakeModel> oConverter)
        {
            Boolean bSuccess = false;
            try
            {
                // The predicate matches every row, so the table is emptied before inserting; if
                // the delete does not report true, nothing is inserted and the result stays false.
                if (await this.Delete<VehicleMakeModel>(d => true) == true)
                {
                    Int32 nResult = await this.BulkInsert<T>(oItems ?? new List<T>(), oConverter);
                    // Success means the insert count equals the list count. With 3 items and 2
                    // inserted, the result is false and the deleted rows stay gone. A null list is
                    // inserted as empty and expects 0.
                    bSuccess = (nResult == (oItems?.Count ?? 0));
                }
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return bSuccess;
        }

        #endregion

        /// <summary>
        /// Each make once, in alphabetical order; never null.
        /// </summary>
        public async Task<List<String>> QueryMakes()
        {
            List<String> oMakes = new List<String>();
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                List<VehicleMakeModel> oRows = await oConn.Table<VehicleMakeModel>().OrderBy(v => v.Make).ToListAsync();
                // Rows are sorted by Make before duplicates are dropped, so the distinct makes
                // come out alphabetical. For example, Ford, Ford, Audi gives Audi, Ford.
                oMakes = oRows.Select(v => v.Make).Distinct().ToList();
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oMakes;
        }

        /// <summary>
        /// The models of one make, in alphabetical order; never null.
        /// </summary>
        public async Task<List<String>> QueryModels(String sMake)
        {
            List<String> oModels = new List<String>();
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                List<VehicleMakeModel> oRows = await oConn.Table<VehicleMakeModel>().Where(v => v.Make == sMake).OrderBy(v => v.Model).ToListAsync();
                // Models are not deduplicated, so a model stored twice for a make appears twice.
                oModels = oRows.Select(v => v.Model).ToList();
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oModels;
        }
    }
}
