using BririDex.Shared.Core.Database;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.Common;

namespace QuameFen.Shared.Core.Database.RalvoBex.Properties
{
    /// <summary>
    /// Local store for the properties and their lots.
    /// </summary>
    public class PropertyDataModel : RangerDataModel
    {
        public PropertyDataModel() { }
        //##################################################################################################
        //
        // Common Methods
        #region Common

        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            CreateTablesResult oResults = base.Convert<Lot>(await oConn.CreateTableAsync<Lot>());
            oResults.Results[typeof(Property)] = await oConn.CreateTableAsync<Property>();
            return oResults;
        }

        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            return await oConn.DropTableAsync<Lot>() + await oConn.DropTableAsync<Property>();
        }

        /// <summary>
        /// Replaces every stored lot with those of the list. True when all were inserted.
        /// </summary>
        public async Task<Boolean> PopulateLots<T>(List<T> oLots, Func<T, Lot> oLotConverter)
        {
            return await Replace<Lot, T>(oLots, oLotConverter);
        }

        /// <summary>
        /// Replaces every stored property with those of the list. True when all were inserted.
        /// </summary>
        public async Task<Boolean> PopulateProperties<T>(List<T> oProperties, Func<T, Property> oPropertyConverter)
        {
            return await Replace<Property, T>(oProperties, oPropertyConverter);
        }

        private async Task<Boolean> Replace<TRow, T>(List<T> oItems, Func<T, TRow> oConverter) where TRow : BaseTable, new()
        {
            Boolean bSuccess = false;
            try
            {
                if (await this.Delete<TRow>(d => true) == true)
                {
                    Int32 nResult = await this.BulkInsert<T>(oItems ?? new List<T>(), i => oConverter(i));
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
        /// Null when the lot is not stored.
        /// </summary>
        public async Task<Lot> QueryLotByCompanyLotID(long lCompanyLotID)
        {
            Lot oLot = null;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                oLot = await oConn.Table<Lot>().Where(l => l.CompanyLotID == lCompanyLotID).FirstOrDefaultAsync();
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oLot;
        }

        /// <summary>
        /// Every stored lot, by name; never null.
        /// </summary>
        public async Task<List<Lot>> QueryLots()
        {
            return await QueryLots(null, true);
        }

        /// <summary>
        /// The stored lots whose CompanyLotID is in the list, by name; never null.
        /// </summary>
        public async Task<List<Lot>> QueryLots(List<long> oCompanyLotIDs)
        {
            return await QueryLots(oCompanyLotIDs ?? new List<long>(), true);
        }

        /// <summary>
        /// The stored lots whose CompanyLotID is not in the list, by name; never null.
        /// </summary>
        public async Task<List<Lot>> QueryUnmatchedLots(List<long> oCompanyLotIDs)
        {
            return await QueryLots(oCompanyLotIDs ?? new List<long>(), false);
        }

        private async Task<List<Lot>> QueryLots(List<long> oCompanyLotIDs, bool bMatched)
        {
            List<Lot> oLots = null;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                AsyncTableQuery<Lot> oQuery = oConn.Table<Lot>();
                if (oCompanyLotIDs != null)
                {
                    oQuery = bMatched ? oQuery.Where(l => oCompanyLotIDs.Contains(l.CompanyLotID)) : oQuery.Where(l => !oCompanyLotIDs.Contains(l.CompanyLotID));
                }
                oLots = await oQuery.OrderBy(l => l.Name).ToListAsync();
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oLots ?? new List<Lot>();
        }

        /// <summary>
        /// Every stored property, by name; never null.
        /// </summary>
        public async Task<List<Property>> QueryProperties()
        {
            List<Property> oProperties = null;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                oProperties = await oConn.Table<Property>().OrderBy(p => p.Name).ToListAsync();
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oProperties ?? new List<Property>();
        }
    }
}
