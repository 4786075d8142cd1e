/*
 * Starts the back-end server once for every test class in the "BackEnd" collection and publishes
 * its address through the service URL variable, so the app's service classes reach it without any
 * other setup. The static helpers call services the way the models do and log in with the seeded
 * driver. Dispose clears the variable first and then stops and disposes the server.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using QuameFen.Shared.Core.Models.Common;
using QuameFen.Shared.Core.WebServices.Common;
using QuameFen.Shared.Core.WebServices.RalvoBex.SecurityService.Validate;
using Xunit;

namespace QuameFen.Tests.WebServices
{
    /// <summary>
    /// Starts the back-end replacement on a free 127.0.0.1 port with its seed data and points the
    /// app's services at it through RANGER_SERVICE_URL.
    /// </summary>
    public sealed class BackEndFixture : IDisposable
    {
        public WebApplication Server { get; }
        public string BaseUrl { get; }

        public BackEndFixture()
        {
            // Port 0 lets the operating system pick a free port; the seed data is read from
            // data.json in the test output folder.
            Server = QuameFen.Stubs.Server.Program.Start("http://127.0.0.1:0", Path.Combine(AppContext.BaseDirectory, "data.json"));
            BaseUrl = Server.Urls.First().TrimEnd('/') + "/pp/";
            Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, BaseUrl);
        }

        public void Dispose()
        {
            // Setting the variable to null removes it.
            Environment.SetEnvironmentVariable(RangerService.BASE_URL_VARIABLE, null);
            Server.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)Server).Dispose();
        }

        /// <summary>
        /// The other fields of the result are left as ServiceInvoker fills them, so tests can check
        /// Executed, ErrorCode and Result separately from Success.
        /// </summary>
        public static Task<ExecuteResult<TPayload>> Invoke<TRequest, TRequestPayload, TResponse, TPayload, TService>(TRequestPayload payload)
            where TRequest : RangerRequest<TRequestPayload>, new()
            where TRequestPayload : RangerRequestPayload
            where TResponse : RangerResponse<TPayload>
            where TPayload : RangerResponsePayload
            where TService : RangerService, new()
        {
            // As the models call it: Success is set by the callback only.
            return new ServiceInvoker().InvokeWebServiceMethod<TRequest, TRequestPayload, TResponse, TPayload, TService, TPayload>(
                payload, new ExecuteResult<TPayload>(), async (oPayload, oResult) => { oResult.Success = true; });
        }

        public static async Task<long> Login()
        {
            var result = await Invoke<ValidateRequest, ValidateRequestPayload, ValidateResponse, ValidateResponsePayload, ValidateService>(
                new ValidateRequestPayload { username = "driver1", password = "patrol123", clientType = 2 });
            // A failed login fails the calling test and shows the service's error message.
            Assert.True(result.Success, result.ErrorMessage);
            // The session ID comes from the response context.
            return result.Result.Context.SessionID;
        }
    }

    /// <summary>
    /// Test classes marked Collection("BackEnd") share the single fixture instance and are not run
    /// in parallel with one another.
    /// </summary>
    [CollectionDefinition("BackEnd")]
    public class BackEndCollection : ICollectionFixture<BackEndFixture>
    {
    }
}
