using System;
using System.Collections.Generic;
using System.Threading.Tasks;

using BririDex.Shared.Core.Diagnostics;

using TinyIoC;

using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Models.Types;

namespace QuameFen.Shared.Core.Models.LotManager
{
    /// <summary>
    /// Reads and writes the device's configuration values (session, selections, sort orders),
    /// kept in the ConfigurationDataModel by key.
    /// </summary>
    public class ConfigurationModel
    {
        /// <summary>
        /// The tow company's drop lots, stored at login as a list of Types.Lot.
        /// </summary>
        public const string DROP_LOTS_KEY = "DropLots";

        public ConfigurationModel()
        {

        }

        /// <summary>
        /// Returns default(T) when the key was never set or the data model cannot be resolved.
        /// </summary>
        public async Task<T> GetConfigurationValue<T>(string sKey)
        {
            T oValue = default(T);

            try
            {
                var oConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                if (oConfigurationDataModel != null)
                {
                    oValue = await oConfigurationDataModel.Get<T>(sKey);
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[ConfigurationModel:GetConfigurationValue] sKey=" + sKey + " EXCEPTION E=" + oException.ToString());
            }

            return oValue;
        }

        public async Task<bool> SetConfigurationValue<T>(string sKey, T oValue)
        {
            bool bSuccess = false;

            try
            {
                var oConfigurationDataModel = TinyIoCContainer.Current.Resolve<ConfigurationDataModel>();
                if (oConfigurationDataModel != null)
                {
                    bSuccess = await oConfigurationDataModel.Set<T>(sKey, oValue);
                }
            }
            catch (Exception oException)
            {
                Logger.Trace("[ConfigurationModel:SetConfigurationValue] sKey=" + sKey + " EXCEPTION E=" + oException.ToString());
            }

            return bSuccess;
        }

        /// <summary>
        /// The given lots (a blank row, say) followed by the drop lots stored at login. Never null.
        /// </summary>
        public async Task<List<Lot>> GetLots(List<Lot> oLots)
        {
            List<Lot> oResult = new List<Lot>();

            if (oLots != null)
            {
                oResult.AddRange(oLots);
            }

            List<Lot> oDropLots = await GetConfigurationValue<List<Lot>>(DROP_LOTS_KEY);
            if (oDropLots != null)
            {
                oResult.AddRange(oDropLots);
            }

            Logger.Trace("[ConfigurationModel:GetLots] oResult.Count=" + oResult.Count.ToString());

            return oResult;
        }
    }
}
