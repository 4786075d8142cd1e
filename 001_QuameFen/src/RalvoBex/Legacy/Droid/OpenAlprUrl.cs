using System;

namespace RalvoBex.Legacy.Droid
{
    /// <summary>
    /// The plate-recognition address. The environment variable OPENALPR_URL, when set, replaces the
    /// address written in the code (https://api.openalpr.com/v3); this is the one place where that
    /// setting is read.
    /// </summary>
    public static class OpenAlprUrl
    {
        public const string BASE_URL_VARIABLE = "OPENALPR_URL";

        public static string Get(string sDefaultBaseUrl)
        {
            var sBaseUrl = Environment.GetEnvironmentVariable(BASE_URL_VARIABLE);

            return String.IsNullOrWhiteSpace(sBaseUrl) ? sDefaultBaseUrl : sBaseUrl.TrimEnd('/');
        }
    }
}
