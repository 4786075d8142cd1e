/*
 * Stores the assigned spaces of lots in the AssignedSpace table and reads them back per lot.
 * Populate only adds rows, so a lot's earlier rows stay until DeleteByLot removes them. Both
 * sorted queries build their sort keys and hand them to one private helper. That helper adds the
 * lot filter and the sort directions, then calls the base class's Query; a fault there comes back
 * as an empty list.
 */
using BririDex.Shared.Core.Database;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.Common;

namespace QuameFen.Shared.Core.Database.RalvoBex.AssignedSpaces
{
    /// <summary>
    /// Local store for the assigned spaces of the lots.
    /// </summary>
    public class AssignedSpaceDataModel : RangerDataModel
    {
        public AssignedSpaceDataModel() { }
        //##################################################################################################
        //
        // Common Methods
        #region Common

        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            CreateTableResult oResult = await oConn.CreateTableAsync<AssignedSpace>();
            return base.Convert<AssignedSpace>(oResult);
        }

        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            return await oConn.DropTableAsync<AssignedSpace>();
        }

        /// <summary>
        /// Inserts all the assigned spaces from the list. True when every item was inserted.
        /// </summary>
        public async Task<Boolean> Populate<T>(List<T> assignedSpaces, Func<T, AssignedSpace> assignedSpaceConverter)
        {
            // nCount is what should be inserted and nResultTally what was. With a null list both
            // stay 0 and the result is true; for 10 items the result is true only if all 10 rows
            // went in.
            Int32 nResultTally = 0, nCount = 0;
            try
            {
                if (assignedSpaces != null)
                {
                    nCount += assignedSpaces.Count;
                    // BulkInsert returns the count of rows inserted; if it throws, the tally stays
                    // 0, so any non-empty list reports false.
                    nResultTally += await this.BulkInsert<T>(assignedSpaces, assignedSpaceConverter);
                }
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return nResultTally == nCount;
        }

        #endregion

        /// <summary>
        /// Removes only the spaces of one lot, leaving other lots intact.
        /// </summary>
        public async Task<Boolean> DeleteByLot(Int64 lCompanyLotID)
        {
            // The base Delete logs and returns false when the delete throws.
            return await this.Delete<AssignedSpace>(d => d.CompanyLotID == lCompanyLotID);
        }

        /// <summary>
        /// Sorts by Space and then by License.
        /// </summary>
        public async Task<List<AssignedSpace>> QueryAssignedSpacesByLotSortBySpace(long lCompanyLotID, bool bSortAscending = true)
        {
            List<Expression<Func<AssignedSpace, String>>> oSortExpressions = new List<Expression<Func<AssignedSpace, string>>>();
            oSortExpressions.Add(s => s.Space);
            oSortExpressions.Add(s => s.License);

            return await QueryAssignedSpacesByLot(lCompanyLotID, oSortExpressions, bSortAscending);
        }

        /// <summary>
        /// Sorts by License and then by LicenseState.
        /// </summary>
        public async Task<List<AssignedSpace>> QueryAssignedSpacesByLotSortByLicense(long lCompanyLotID, bool bSortAscending = true)
        {
            List<Expression<Func<AssignedSpace, String>>> oSortExpressions = new List<Expression<Func<AssignedSpace, string>>>();
            oSortExpressions.Add(s => s.License);
            oSortExpressions.Add(s => s.LicenseState);

            return await QueryAssignedSpacesByLot(lCompanyLotID, oSortExpressions, bSortAscending);
        }

        private async Task<List<AssignedSpace>> QueryAssignedSpacesByLot(long lCompanyLotID, List<Expression<Func<AssignedSpace, String>>> oSortExpressions, bool bSortAscending)
        {
            List<Expression<Func<AssignedSpace, bool>>> oListFilterCriteria = new List<Expression<Func<AssignedSpace, bool>>>();
            oListFilterCriteria.Add(f => f.CompanyLotID == lCompanyLotID);

            // Query pairs each sort expression with the direction at the same index, so this list
            // needs one entry per expression. Both keys get the same direction, so a descending
            // sort also reverses the tie-break column.
            List<Boolean> oPropertySortStack = new List<Boolean>();
            oPropertySortStack.Add(bSortAscending);
            oPropertySortStack.Add(bSortAscending);

            List<AssignedSpace> assignedSpaces = await this.Query<AssignedSpace, string>(oListFilterCriteria, oSortExpressions, oPropertySortStack);
            // Query returns null on a fault; callers here get an empty list instead.
            if (assignedSpaces == null) assignedSpaces = new List<AssignedSpace>();
            return assignedSpaces;
        }
    }
}
