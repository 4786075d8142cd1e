using System.Threading.Tasks;
using Refit;

namespace RalvoBex.Legacy.Droid.QuameFen.RalvoBex.Droid.WebServices.OpenAlpr
{
    /// <summary>
    /// Each call returns the reply body as a plain string, which callers must parse themselves. In
    /// RecognizeBytes the image string goes through Refit's configured content serializer. Its wire
    /// form therefore depends on that serializer's settings, not on this declaration.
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
