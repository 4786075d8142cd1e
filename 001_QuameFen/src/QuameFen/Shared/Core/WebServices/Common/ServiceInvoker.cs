/*
 * Sends one JSON POST to a Ranger service method and records the outcome in the caller's
 * ExecuteResult. The service type supplies the URL, the request type wraps the payload so it
 * serialises as {"req":...}, and the response type unwraps "d". TransactionMetaData holds the URL,
 * the JSON both ways, the status and the timing, and is attached to the result before sending. The
 * outcome takes one of four paths: host not reached, non-2xx status, unreadable reply, or a parsed
 * payload whose ErrorCode decides whether onSuccess runs.
 */
using System;
using System.Diagnostics;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuameFen.Shared.Core.Models.Common;
using BririDex.Shared.Core.Diagnostics;

namespace QuameFen.Shared.Core.WebServices.Common
{
    /// <summary>
    /// Calls one Ranger web service method: POSTs {"req":payload} to the service's address and
    /// reads the reply from "d". The ExecuteResult passed in is filled and returned:
    /// Executed when the host answered, Result with the reply payload (also on a host error),
    /// ErrorCode/ErrorMessage from the reply, and onSuccess runs only when ErrorCode is 0. Success
    /// is left to onSuccess and never changed afterwards.
    /// </summary>
    public class ServiceInvoker
    {
        #region Constants

        protected const int TIMEOUT_SECONDS = 60;
        protected const int ERROR_CODE_NOT_EXECUTED = -1;

        #endregion

        /// <summary>
        /// One HttpClient is shared by every ServiceInvoker, so its 60-second timeout applies to
        /// all calls, and creating many invokers creates no extra clients.
        /// </summary>
        private static readonly HttpClient oHttpClient = new HttpClient () { Timeout = TimeSpan.FromSeconds( TIMEOUT_SECONDS ) };

        public async Task<ExecuteResult<TResult>> InvokeWebServiceMethod<TRequest, TRequestPayload, TResponse, TResponsePayload, TService, TResult>
            ( TRequestPayload oRequestPayload, ExecuteResult<TResult> oResult, Func<TResponsePayload, ExecuteResult<TResult>, Task> onSuccess )
            where TRequest : RangerRequest<TRequestPayload>, new()
            where TRequestPayload : RangerRequestPayload
            where TResponse : RangerResponse<TResponsePayload>
            where TResponsePayload : RangerResponsePayload, TResult
            where TService : RangerService, new()
        {
            // A null result object is replaced with a new one, so callers that pass null must use
            // the returned object.
            oResult = oResult ?? new ExecuteResult<TResult> ();

            var oService = new TService ();
            var oRequest = new TRequest () { Payload = oRequestPayload };
            var oMetaData = new TransactionMetaData ()
            {
                Url = oService.GetUrl (),
                RequestJson = JsonConvert.SerializeObject( oRequest ),
                StartTime = DateTime.Now
            };
            // The metadata is attached before the POST, so even a call that never reached the host
            // shows what would have been sent.
            oResult.TransactionMetaData = oMetaData;

            Logger.Trace( "[ServiceInvoker:InvokeWebServiceMethod] POST " + oMetaData.Url + " " + oMetaData.RequestJson );

            var oStopwatch = Stopwatch.StartNew ();
            HttpResponseMessage oHttpResponse = null;

            try
            {
                var oContent = new StringContent( oMetaData.RequestJson, Encoding.UTF8, "application/json" );
                oHttpResponse = await oHttpClient.PostAsync( oMetaData.Url, oContent );
                oMetaData.StatusCode = (int)oHttpResponse.StatusCode;
                oMetaData.ResponseJson = await oHttpResponse.Content.ReadAsStringAsync ();
            }
            catch( Exception oException ) when( ( oException is HttpRequestException ) || ( oException is TaskCanceledException ) )
            {
                // The host was not reached (or did not answer in time): not executed, so the
                // caller may try again later.
                oMetaData.ElapsedMilliseconds = oStopwatch.ElapsedMilliseconds;
                // StatusCode stays 0 because no reply arrived. Exception types other than these
                // two are not caught here and reach the caller.
                oResult.Executed = false;
                oResult.ErrorCode = ERROR_CODE_NOT_EXECUTED;
                oResult.ErrorMessage = oException.Message;

                Logger.Trace( "[ServiceInvoker:InvokeWebServiceMethod] NOT SENT " + oException.Message );

                return oResult;
            }

            oMetaData.ElapsedMilliseconds = oStopwatch.ElapsedMilliseconds;
            // Executed is true for any reply, including HTTP errors and unreadable bodies; only
            // the catch above sets it false.
            oResult.Executed = true;

            Logger.Trace( $"[ServiceInvoker:InvokeWebServiceMethod] status={oMetaData.StatusCode} ms={oMetaData.ElapsedMilliseconds} " + oMetaData.ResponseJson );

            if( !oHttpResponse.IsSuccessStatusCode )
            {
                // The HTTP status becomes the error code, for example 500, with the ASMX fault's
                // Message or else the reason phrase. Result is left unset.
                oResult.ErrorCode = oMetaData.StatusCode;
                oResult.ErrorMessage = ReadFaultMessage( oMetaData.ResponseJson ) ?? oHttpResponse.ReasonPhrase;

                return oResult;
            }

            TResponsePayload oResponsePayload = null;

            try
            {
                // A body of null, or one without "d", gives a null payload, and so does malformed
                // JSON caught below.
                oResponsePayload = JsonConvert.DeserializeObject<TResponse>( oMetaData.ResponseJson )?.Payload;
            }
            catch( JsonException oException )
            {
                Logger.Trace( "[ServiceInvoker:InvokeWebServiceMethod] BAD REPLY " + oException.Message );
            }

            if( oResponsePayload == null )
            {
                // The code -1 is reused here, but Executed stays true, which tells this case apart
                // from a host that was not reached.
                oResult.ErrorCode = ERROR_CODE_NOT_EXECUTED;
                oResult.ErrorMessage = "The host's reply could not be read.";

                return oResult;
            }

            // Result is filled even when the host reports an error, so callers can read its
            // details. For example, ErrorCode 30 skips onSuccess but still returns the payload.
            oResult.Result = oResponsePayload;
            oResult.ErrorCode = oResponsePayload.ErrorCode;
            oResult.ErrorMessage = oResponsePayload.ErrorMessage;

            if( oResponsePayload.ErrorCode == 0 )
            {
                if( onSuccess != null )
                {
                    // Exceptions thrown by onSuccess are not caught here and reach the caller.
                    await onSuccess( oResponsePayload, oResult );
                }
            }

            return oResult;
        }

        /// <summary>
        /// An ASMX fault body is {"Message":...,"StackTrace":...,"ExceptionType":...}.
        /// </summary>
        protected static string ReadFaultMessage ( string sJson )
        {
            try
            {
                // A parse failure, a non-object body such as HTML, or a missing Message all give
                // null, and the caller then falls back to the reason phrase.
                return JObject.Parse( sJson )?.Value<string>( "Message" );
            }
            catch( Exception )
            {
                return null;
            }
        }
    }
}
