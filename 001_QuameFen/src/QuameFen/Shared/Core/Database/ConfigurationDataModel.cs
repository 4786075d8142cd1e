using BririDex.Shared.Core.Database;
using Newtonsoft.Json;
using SQLite;
using System;
using System.Threading.Tasks;
using QuameFen.Shared.Core.Database.Common;

namespace QuameFen.Shared.Core.Database
{
    /// <summary>
    /// Local store for configuration values such as the session, the selected lot, patrol and
    /// violation, and the list sort orders.
    /// </summary>
    public class ConfigurationDataModel : RangerDataModel
    {
        public ConfigurationDataModel() { }
        //##################################################################################################
        //
        // Common Methods
        #region Common

        protected override async Task<CreateTablesResult> CreateTables(SQLiteAsyncConnection oConn)
        {
            CreateTableResult oResult = await oConn.CreateTableAsync<Configuration>();
            return base.Convert<Configuration>(oResult);
        }

        protected override async Task<int> DropTables(SQLiteAsyncConnection oConn)
        {
            return await oConn.DropTableAsync<Configuration>();
        }

        #endregion

        /// <summary>
        /// The value stored under the key, or default(T) when the key has never been set.
        /// </summary>
        public async Task<T> Get<T>(String sKey)
        {
            T oValue = default(T);
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                Configuration oRow = await oConn.FindAsync<Configuration>(sKey);
                if (oRow != null && oRow.Value != null)
                {
                    oValue = JsonConvert.DeserializeObject<T>(oRow.Value);
                }
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return oValue;
        }

        /// <summary>
        /// Stores the value under the key, replacing any earlier value.
        /// </summary>
        public async Task<Boolean> Set<T>(String sKey, T oValue)
        {
            Boolean bSuccess = false;
            try
            {
                SQLiteAsyncConnection oConn = await GetConnection();
                Configuration oRow = new Configuration() { Key = sKey, Value = JsonConvert.SerializeObject(oValue) };
                bSuccess = (await oConn.InsertOrReplaceAsync(oRow) == 1);
            }
            catch (Exception e)
            {
                e.LogError();
            }
            return bSuccess;
        }
    }
}
