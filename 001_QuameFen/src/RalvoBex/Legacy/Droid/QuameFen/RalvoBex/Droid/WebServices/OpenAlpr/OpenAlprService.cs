/*
 * Sends a bitmap to a plate-recognition REST API and returns the parsed answer wrapped in an
 * ExecuteResult. The constructor builds a Refit client over an HttpClient that has a logging
 * handler and the fixed base address. RecognizeBytes then compresses the bitmap to JPEG at quality
 * 50, Base64-encodes it, and sends it with the key and country code. Any exception is logged and
 * swallowed, so callers see a failed result rather than a throw.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Android.Graphics;
using BririDex.Shared.Core.Diagnostics;
using RalvoBex.Legacy.Droid.QuameFen.RalvoBex.Droid.WebServices.OpenAlpr.Models;
using QuameFen.Shared.Core.Extensions;
using QuameFen.Shared.Core.Models.Common;
using Refit;
using Logger = BririDex.Shared.Core.Diagnostics.Logger;

namespace RalvoBex.Legacy.Droid.QuameFen.RalvoBex.Droid.WebServices.OpenAlpr;

public class OpenAlprService
{
    private const string OPENALPR_BASE_URL = "https://api.openalpr.com/v3";

    private const string OPENALPR_SECRET_KEY = "<OPENALPR_SECRET_KEY>";

    private const string OPENALPR_DEFAULT_COUNTRY = "us";

    protected IOpenAlprApi OpenAlprApi { get; private set; }

    public OpenAlprService()
    {
        Logger.Trace("[OpenAlprService:Init]");
        Init();
    }


    protected bool IsInitialized()
    {
        var result = OpenAlprApi != null;
        Logger.Trace($"[OpenAlprService:IsInitialized] initialized={result}");
        return result;
    }

    private bool Init()
    {
        var success = false;

        var httpClient = new HttpClient(new HttpLoggingHandler()) {
            BaseAddress = new Uri(OPENALPR_BASE_URL)
        };

        // Refit generates the IOpenAlprApi implementation from the interface; IsInitialized later
        // checks only that it is non-null.
        OpenAlprApi = RestService.For<IOpenAlprApi>(httpClient);

        success = IsInitialized();
        Logger.Trace($"[OpenAlprService:Init] success={success}");

        return success;
    }

    public async Task<ExecuteResult<RecognizeResult>> RecognizeBytes(Bitmap bitmap, string country = OPENALPR_DEFAULT_COUNTRY)
    {
        RecognizeResult recognizeResult = null;
        string jsonResult = null;

        Logger.Trace("[OpenAlprService:RecognizeBytes]");
        try
        {
            byte[] bitmapData = null;
            Logger.Trace($"[OpenAlprService:RecognizeBytes] bitmap={bitmap}");
            // A null bitmap leaves both bitmapData and the encoded string null, and the API call
            // is still made with a null image.
            bitmapData = bitmap?.CompressToJpg(50);
            Logger.Trace($"[OpenAlprService:RecognizeBytes] bitmapData?.length={bitmapData?.Length:#,##0}");
            var bitmapEncoded = bitmapData?.EncodeToBase64();
            Logger.Trace($"[OpenAlprService:RecognizeBytes] bitmapEncoded?.length={bitmapEncoded?.Length:#,##0}");

            Logger.Trace("[OpenAlprService:RecognizeBytes] Recognize");
            jsonResult = await OpenAlprApi.RecognizeBytes(bitmapEncoded, OPENALPR_SECRET_KEY, country);
            // A null response leaves recognizeResult null, which the return turns into Success
            // false.
            if (jsonResult != null)
            {
                Logger.Trace("[OpenAlprService:RecognizeBytes] Parse JSON");
                recognizeResult = Newtonsoft.Json.JsonConvert.DeserializeObject<RecognizeResult>(jsonResult);
            }
        }
        catch (Exception e)
        {
            Logger.Trace($"[OpenAlprService:RecognizeBytes] EXCEPTION E={e}");
        }

        Logger.Trace("[OpenAlprService:RecognizeBytes] Waiting... Now=" + DateTime.Now.ToString("O"));
        Logger.Trace("[OpenAlprService:RecognizeBytes] Wait complete Now=" + DateTime.Now.ToString("O"));
        Logger.Trace("[OpenAlprService:RecognizeBytes] result=" + jsonResult);

        // Success needs a parsed result whose IsError() is false. A null result gives null ==
        // false, which is false, and an error result also gives false.
        return new ExecuteResult<RecognizeResult>() {
            Success = recognizeResult?.IsError() == false,
            Result = recognizeResult
        };
    }
}
