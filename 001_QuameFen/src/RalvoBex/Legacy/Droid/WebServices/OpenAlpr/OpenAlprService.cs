/*
 * Sends a bitmap to the ALPR service for plate recognition and wraps the parsed reply in an
 * ExecuteResult. The constructor runs Init, which points an HttpClient at GetBaseUrl and has Refit
 * generate the IOpenAlprApi client stored in OpenAlprApi. RecognizeBytes then compresses the
 * bitmap to JPEG, base64-encodes it, posts it with the fixed key and a country code, and
 * deserializes the JSON into RecognizeResult. Errors inside RecognizeBytes are logged rather than
 * thrown, so callers learn of a failure only through Success.
 */
using Android.Graphics;
using Newtonsoft.Json;
using BririDex.Shared.Core.Diagnostics;
using RalvoBex.Legacy.Droid.WebServices.OpenAlpr.Models;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.Common;
using Refit;
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace RalvoBex.Legacy.Droid.WebServices.OpenAlpr
{
    public class OpenAlprService
    {
        private const string OPENALPR_BASE_URL = "https://api.openalpr.com/v3";
        private const string OPENALPR_SECRET_KEY = "YOUR_OPENALPR_SECRET_KEY";
        private const string OPENALPR_DEFAULT_COUNTRY = "us";
        // When set, replaces OPENALPR_BASE_URL; GetBaseUrl is the one place it is read.
        public const string OPENALPR_URL_VARIABLE = "OPENALPR_URL";

        #region ===[ Private Properties ]===

        protected IOpenAlprApi OpenAlprApi { get; private set; }

        #endregion

        #region ===[ Public Constructors ]===
        public OpenAlprService()
        {
            Logger.Trace("[OpenAlprService:Init]");
            this.Init();
        }

        #endregion

        #region ===[ Public Methods ]===

        /// <summary>
        /// The environment variable wins whenever it holds any non-whitespace text; unset, empty or
        /// blank values fall back to the built-in v3 address. Within this class only Init reads it,
        /// so a change to the variable affects services created afterwards, not existing ones.
        /// </summary>
        public static string GetBaseUrl()
        {
            string sBaseUrl = Environment.GetEnvironmentVariable(OPENALPR_URL_VARIABLE);
            return string.IsNullOrWhiteSpace(sBaseUrl) ? OPENALPR_BASE_URL : sBaseUrl;
        }

        /// <summary>
        /// True once Init has stored the Refit client. The property has a private setter, and
        /// nothing in this class clears it.
        /// </summary>
        protected bool IsInitialized()
        {
            bool bIsInitialized = this.OpenAlprApi != null;

            Logger.Trace($"[OpenAlprService:IsInitialized] initialized={bIsInitialized}");
            return bIsInitialized;
        }

        private bool Init()
        {
            bool bSuccess = false;

            // Create the API
            HttpClient oHttpClient = new HttpClient(new HttpLoggingHandler())
            {
                BaseAddress = new Uri(GetBaseUrl())
            };
            // RestService.For builds the interface implementation over oHttpClient, so every API
            // call uses this client's base address and handler.
            this.OpenAlprApi = RestService.For<IOpenAlprApi>(oHttpClient);

            bSuccess = this.IsInitialized();

            Logger.Trace($"[OpenAlprService:Init] success={bSuccess}");
            return bSuccess;
        }

        /// <summary>
        /// Flow for a bitmap: JPEG bytes, then base64 text, then POST, then JSON parse. A null
        /// bitmap does not stop the request, because the null passes through both conversions and
        /// the call is still made with a null image.
        /// </summary>
        public async Task<ExecuteResult<RecognizeResult>> RecognizeBytes(Bitmap bitmap, string country = OPENALPR_DEFAULT_COUNTRY)
        {
            RecognizeResult recognizeResult = null;
            string jsonResult = null;

            Logger.Trace("[OpenAlprService:RecognizeBytes]");

            try
            {
                // Convert the bitmap to JPG
                byte[] bitmapData = null;
                string sBitmapEncoded = null;

                Logger.Trace($"[OpenAlprService:RecognizeBytes] bitmap={bitmap}");

                bitmapData = bitmap?.CompressToJpg(50);

                Logger.Trace($"[OpenAlprService:RecognizeBytes] bitmapData?.length={bitmapData?.Length:#,##0}");

                // Convert bytes to base 64 encoded string
                sBitmapEncoded = bitmapData?.EncodeToBase64();

                Logger.Trace($"[OpenAlprService:RecognizeBytes] bitmapEncoded?.length={sBitmapEncoded?.Length:#,##0}");

                // Call Open ALPR API Recognize URL
                Logger.Trace($"[OpenAlprService:RecognizeBytes] Recognize");
                jsonResult = await this.OpenAlprApi.RecognizeBytes(sBitmapEncoded, OPENALPR_SECRET_KEY, country);
                // A null reply skips parsing and leaves recognizeResult null.
                if (jsonResult != null)
                {
                    // Parse the JSON results into a RecognizeResult object
                    Logger.Trace($"[OpenAlprService:RecognizeBytes] Parse JSON");
                    recognizeResult = JsonConvert.DeserializeObject<RecognizeResult>(jsonResult);
                }
            }
            catch (Exception ex)
            {
                // Network, HTTP and JSON failures all arrive here. They are logged, and the method
                // goes on to build a failed result.
                Logger.Trace($"[OpenAlprService:RecognizeBytes] EXCEPTION E={ex}");
            }

            Logger.Trace($"[OpenAlprService:RecognizeBytes] Waiting... Now=" + DateTime.Now.ToString("O"));
            Logger.Trace($"[OpenAlprService:RecognizeBytes] Wait complete Now=" + DateTime.Now.ToString("O"));

            Logger.Trace($"[OpenAlprService:RecognizeBytes] result=" + jsonResult);
            // Success needs a parsed result whose IsError is false. With recognizeResult null the
            // comparison is null == false, which is false, so Success is false; with Error set to
            // "false" it is true. Result carries the parsed object even when Success is false.
            return new ExecuteResult<RecognizeResult>
            {
                Success = recognizeResult?.IsError() == false,
                Result = recognizeResult
            };
        }        

        #endregion
    }
}
