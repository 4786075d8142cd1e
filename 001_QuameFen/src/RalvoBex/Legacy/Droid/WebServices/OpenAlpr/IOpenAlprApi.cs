/*
 * Refit builds the HTTP client from this interface. Each endpoint returns the raw response body as
 * a string for OpenAlprService to parse, and the GET methods send their parameters as query string
 * values.
 */
using Android.Graphics;
using RalvoBex.Legacy.Droid.WebServices.OpenAlpr.Models;
using QuameFen.Shared.Core.Models;
using Refit;
using System.Net.Http;
using System.Threading.Tasks;

namespace RalvoBex.Legacy.Droid.WebServices.OpenAlpr
{
    public interface IOpenAlprApi
    {
        [Get("/recognize_url")]
        Task<string> RecognizeUrl(string imageUrl, string secretKey, string country);

        [Get("/recognize")]
        Task<string> Recognize(byte[] image, string secretKey, string country);

        [Post("/recognize_bytes")]
        Task<string> RecognizeBytes(string image_bytes, string secretKey, string country);
    }
}
