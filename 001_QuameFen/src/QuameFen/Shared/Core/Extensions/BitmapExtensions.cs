using System;
using System.IO;
using Android.Graphics;

namespace QuameFen.Shared.Core.Extensions
{
    public static class BitmapExtensions
    {
        /// <summary>
        /// The bitmap as JPEG bytes at the given quality (0-100); null when it cannot be compressed.
        /// </summary>
        public static byte[] CompressToJpg(this Bitmap bitmap, int quality)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                return bitmap.Compress(Bitmap.CompressFormat.Jpeg, quality, stream) ? stream.ToArray() : null;
            }
        }
    }
}
