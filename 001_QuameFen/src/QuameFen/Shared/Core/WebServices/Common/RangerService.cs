using System;

namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// Base of every Ranger service: a service sets its ASMX address in ServiceUrlSegment and a
    /// method sets its name in MethodUrlSegment. Calls are JSON POSTs (ServiceInvoker); the session
    /// travels in the payloads.
    /// </summary>
    public class RangerService
    {
        #region Constants

        /// <summary>
        /// The host written in the service addresses. The environment variable RANGER_SERVICE_URL,
        /// when set, replaces it; this is the one place where that setting is read.
        /// </summary>
        public const string DEFAULT_BASE_URL = "https://www.service.example/pp/";
        public const string BASE_URL_VARIABLE = "RANGER_SERVICE_URL";

        #endregion

        protected string ServiceUrlSegment { get; set; }
        protected string MethodUrlSegment { get; set; }

        public string GetUrl ()
        {
            var sUrl = ( ServiceUrlSegment ?? "" ) + ( MethodUrlSegment ?? "" );
            var sBaseUrl = Environment.GetEnvironmentVariable( BASE_URL_VARIABLE );

            if( !String.IsNullOrWhiteSpace( sBaseUrl ) && sUrl.StartsWith( DEFAULT_BASE_URL, StringComparison.OrdinalIgnoreCase ) )
            {
                sUrl = sBaseUrl.TrimEnd( '/' ) + "/" + sUrl.Substring( DEFAULT_BASE_URL.Length );
            }

            return sUrl;
        }
    }
}
