using System.Threading.Tasks;
using Refit;

namespace RalvoBex.Legacy.Droid.QuameFen.RalvoBex.Droid.UI.LprDemo.OpenAlpr
{
    /// <summary>
    /// Refit builds the client from these declarations, and each path is relative to the base
    /// address the client is created with. Parameters not bound to the path or body, such as
    /// secret_key and country, are sent as query-string values, so the key appears in the request
    /// URL.
    /// </summary>
    public interface IOpenAlprApi
    {
        /// <summary>
        /// Given an image url. Open ALPR will load the images and analyze it.
        /// </summary>
        /// <param name="imageUrl"></param>
        /// <param name="secretKey"></param>
        /// <param name="country"></param>
        /// <returns></returns>
        [Post(@"/recognize_url")]
        Task<string> RecognizeUrl(
            [AliasAs("image_url")] string imageUrl,
            [AliasAs("secret_key")] string secretKey,
            [AliasAs("country")] string country);

        /// <summary>
        /// Given an image. Open ALPR will analyze it.
        /// </summary>
        /// <param name="image"></param>
        /// <param name="secretKey"></param>
        /// <param name="country"></param>
        /// <returns></returns>
        [Post(@"/recognize")]
        Task<string> Recognize(
            [AliasAs("image")] [Body(BodySerializationMethod.UrlEncoded)]
            byte[] image,
            [AliasAs("secret_key")]
            string secretKey,
            [AliasAs("country")]
            string country);

        /// <summary>
        /// Given an image. Open ALPR will analyze it.
        /// </summary>
        /// <param name="image_bytes"></param>
        /// <param name="secretKey"></param>
        /// <param name="country"></param>
        /// <returns></returns>
        [Post(@"/recognize_bytes")]
        Task<string> RecognizeBytes(
            [Body(BodySerializationMethod.Serialized)]
            string image_bytes,
            [AliasAs("secret_key")]
            string secretKey,
            [AliasAs("country")]
            string country);
    }
}
