using System;
using System.Globalization;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Preferences;
using BririDex.Shared.Core.Diagnostics;

namespace BririDex.Shared.Core.Settings
{
    /// <summary>
    /// The user's settings: the app's default shared preferences, which the Settings screen
    /// edits. Keys come from the preference string resources.
    /// </summary>
    public class SettingsManager : IPlatformSettings
    {
        public SettingsManager()
        {
            Refresh();
        }

        protected ISharedPreferences Preferences { get; set; }

        public void Refresh()
        {
            Preferences = PreferenceManager.GetDefaultSharedPreferences(Application.Context);
        }

        /// <summary>
        /// The value as text, or null when the key has no value.
        /// </summary>
        public string GetString(string sKey)
        {
            if (sKey == null || !Preferences.All.TryGetValue(sKey, out var oValue) || oValue == null)
            {
                return null;
            }
            return Convert.ToString(oValue, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The value as a number; a preference kept as text (as edit and list preferences keep
        /// them) is parsed. 0 when missing or not a number.
        /// </summary>
        public int GetInt(string sKey)
        {
            var sValue = GetString(sKey);
            return int.TryParse(sValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var iValue) ? iValue : 0;
        }

        /// <summary>
        /// The value as a flag; text "true" counts as set. False when missing.
        /// </summary>
        public bool GetBool(string sKey)
        {
            var sValue = GetString(sKey);
            return bool.TryParse(sValue, out var bValue) && bValue;
        }

        public void Set(string sKey, string sValue)
        {
            Preferences.Edit().PutString(sKey, sValue).Apply();
        }

        public void Set(string sKey, int iValue)
        {
            Preferences.Edit().PutInt(sKey, iValue).Apply();
        }

        public void Set(string sKey, bool bValue)
        {
            Preferences.Edit().PutBoolean(sKey, bValue).Apply();
        }

        /// <summary>
        /// Traces every setting.
        /// </summary>
        public void Dump()
        {
            foreach (var oPair in Preferences.All.OrderBy(p => p.Key))
            {
                Logger.Trace("[SettingsManager:Dump] " + oPair.Key + "=" + Convert.ToString(oPair.Value, CultureInfo.InvariantCulture));
            }
        }
    }
}
