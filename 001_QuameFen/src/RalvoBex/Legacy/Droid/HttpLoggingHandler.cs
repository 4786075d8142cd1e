using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BririDex.Shared.Core.Diagnostics;

namespace RalvoBex.Legacy.Droid
{
    /// <summary>
    /// Message handler that writes every request and its reply (status, time taken, body) to the
    /// trace log. Without an inner handler (or with null) it sends through a plain HttpClientHandler.
    /// </summary>
    public class HttpLoggingHandler : DelegatingHandler
    {
        public HttpLoggingHandler(HttpMessageHandler innerHandler = null)
            : base(innerHandler ?? new HttpClientHandler())
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            long? lRequestLength = request.Content?.Headers.ContentLength;
            Logger.Trace($"[HttpLoggingHandler:SendAsync] {request.Method} {request.RequestUri} length={lRequestLength}");

            var oStopwatch = Stopwatch.StartNew();
            HttpResponseMessage response = await base.SendAsync(request, cancellationToken);

            string sBody = (response.Content != null) ? await response.Content.ReadAsStringAsync() : null;
            Logger.Trace($"[HttpLoggingHandler:SendAsync] {(int)response.StatusCode} {response.ReasonPhrase} ms={oStopwatch.ElapsedMilliseconds} {sBody}");

            return response;
        }
    }
}
