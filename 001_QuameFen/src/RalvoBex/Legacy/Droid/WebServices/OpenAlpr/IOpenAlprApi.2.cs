/*
 * Refit maps each method to a POST endpoint: recognize_url takes a URL, recognize sends bytes
 * url-encoded, and recognize_bytes sends a serialized string body. AliasAs sets the wire names,
 * the other parameters go into the query string, and every call returns the raw response as a
 * string.
 */
using Refit;
using System.Threading.Tasks;

namespace RalvoBex.Legacy.Droid.WebServices.OpenAlpr
{
    public interface IOpenAlprApi
    {
        [Post("/recognize_url")]
        Task<string> RecognizeUrl(
                [AliasAs("image_url")] string imageUrl,
                [AliasAs("secret_key")] string secretKey,
                [AliasAs("country")] string country);

        [Post("/recognize")]
        Task<string> Recognize(
                [Body(BodySerializationMethod.UrlEncoded)] [AliasAs("image")] byte[] image,
                [AliasAs("secret_key")] string secretKey,
                [AliasAs("country")] string country);

        [Post("/recognize_bytes")]
        Task<string> RecognizeBytes(
                [Body(BodySerializationMethod.Serialized)] string image_bytes,
                [AliasAs("secret_key")] string secretKey,
                [AliasAs("country")] string country);
    }
}
