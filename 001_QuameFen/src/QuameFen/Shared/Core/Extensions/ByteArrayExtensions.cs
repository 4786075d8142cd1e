using System;

namespace QuameFen.Shared.Core.Extensions
{
    public static class ByteArrayExtensions
    {
        /// <summary>
        /// The bytes as base64 text.
        /// </summary>
        public static string EncodeToBase64(this byte[] data)
        {
            return Convert.ToBase64String(data);
        }
    }
}
