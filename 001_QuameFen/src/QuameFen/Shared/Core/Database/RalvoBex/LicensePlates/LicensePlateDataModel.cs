/*
 * Stores license plates in a local SQLite table through the inherited RangerDataModel helpers.
 * CreateTables and DropTables manage the LicensePlate table, and Populate adds converted records
 * through BulkInsert. DeleteByLot and the by-lot query scope every operation to one lot through
 * the indexed CompanyLotID column.
 */
using BririDex.Shared.Core.Database;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.Common;

namespace QuameFen.Shared.Core.Database.RalvoBex.LicensePlates
{
    public class LicensePlateDataModel : RangerDataModel
    {
        public LicensePlateDataModel() { }
        //##################################################################################################
        //
        // Common Methods
        #region Common

        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            CreateTableResult oResult = await oConn.CreateTableAsync<LicensePlate>();
            // The base Convert turns the single-table CreateTableResult into the
            // CreateTablesResult that this override must return.
            return base.Convert<LicensePlate>(oResult);
        }

        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            return await oConn.DropTableAsync<LicensePlate>();
        }

        /// <summary>
        /// Clears all data from the database for the license plates then insert all the license plates from the list.
        /// </summary>
        /// <param name="licensePlates">The list of license plates to be inserted.</param>
        /// <param name="licensePlateConverter">The license plates converter to be used against the license plate list.</param>
        /// <returns></returns>
        public async Task<Boolean> Populate<T>(List<T> licensePlates, Func<T, LicensePlate> licensePlateConverter)
        {
            // nCount is the number of items offered and nResultTally the number BulkInsert
            // reported; success means the two match.
            Int32 nResultTally = 0, nCount = 0;
            try
            {
                // A null list leaves both counters at zero, so the method returns true without
                // inserting anything.
                if (licensePlates != null)
                {
                    nCount += licensePlates.Count;
                    try
                    {
                        // Rows are only added here; no existing rows are deleted first. If
                        // BulkInsert throws, the error is logged and nResultTally stays 0, so a
                        // 3-item list returns false (0 != 3).
                        Int32 nResult = await this.BulkInsert<T>(licensePlates, licensePlateConverter);
                        nResultTally += nResult;
                    }
                    catch (Exception e)
                    {
                        e.LogError();
                    }
                }
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return nResultTally == nCount;
        }

        #endregion

        public async Task<Boolean> DeleteByLot(Int64 lCompanyLotID)
        {
            // Removes every row whose CompanyLotID equals the argument and returns the inherited
            // Delete's Boolean unchanged.
            return await this.Delete<LicensePlate>(d => d.CompanyLotID == lCompanyLotID);
        }

        public async Task<List<LicensePlate>> QueryLicensePlatesByLotSortByLicense(long lCompanyLotID, bool bSortAscending = true)
        {
            List<Expression<Func<LicensePlate, String>>> oSortExpressions = new List<Expression<Func<LicensePlate, string>>>();
            // License is added before LicenseState, so it is the first sort expression handed to
            // Query.
            oSortExpressions.Add(s => s.License);
            oSortExpressions.Add(s => s.LicenseState);

            return await QueryLicensePlatesByLot(lCompanyLotID, oSortExpressions, bSortAscending);
        }

        private async Task<List<LicensePlate>> QueryLicensePlatesByLot(long lCompanyLotID, List<Expression<Func<LicensePlate, String>>> oSortExpressions, bool bSortAscending = true)
        {
            List<Expression<Func<LicensePlate, bool>>> oListFilterCriteria = new List<Expression<Func<LicensePlate, bool>>>();
            oListFilterCriteria.Add(f => f.CompanyLotID == lCompanyLotID);

            List<Boolean> oPropertySortStack = new List<Boolean>();
            // The list gets one direction entry for each of the two sort expressions, and both use
            // bSortAscending, so the two keys always sort the same way.
            oPropertySortStack.Add(bSortAscending);
            oPropertySortStack.Add(bSortAscending);

            List<LicensePlate> licensePlates = await this.Query<LicensePlate, string>(oListFilterCriteria, oSortExpressions, oPropertySortStack);
            // Callers always receive a list, because a null from Query becomes an empty list.
            if (licensePlates == null) licensePlates = new List<LicensePlate>();
            return licensePlates;
        }


    }
}
