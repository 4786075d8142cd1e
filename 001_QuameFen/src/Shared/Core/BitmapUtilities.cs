using System;

using Android.Graphics;
using Shared.Core.BririDex.Shared.Core.Utilities;
using Android.Media;
using BririDex.Shared.Core.Diagnostics;

namespace Shared.Core
{
    namespace BririDex.Shared.Core.Utilities
    {
        public class BitmapUtilities
        {
            /// <summary>
            /// Passing 0 for both sizes skips the bounds pass, so the image is decoded at full size
            /// before rotation.
            /// </summary>
            public static Bitmap LoadAndRotateBitmap(string filePath)
            {
                return BitmapUtilities.LoadAndRotateAndResampleBitmap(filePath, 0, 0);
            }



            /// <summary>
            ///     This method will load a bitmap, resample it to the required dimensions and also rotate it to portrait mode if the phone is oriented toward landscape.
            ///     
            ///     To avoid OutOfMemory Exceptions, this method will pre-determine the resample factor to get as close as possible to the desired size.
            ///     This is because the method of img.Resize(width, height) alone will cause an OutOfMemoryException, certainly on devices struggling with memory
            ///     and on cameraimages from high megapixcel devices.
            /// </summary>
            /// <returns>The and rotate and resample bitmap.</returns>
            /// <param name="filePath">File path.</param>
            public static Bitmap LoadAndRotateAndResampleBitmap(string filePath, int requiredWidth, int requiredHeight)
            {
                Bitmap bitmap = null;


                try
                {
                    // Sampling happens before rotation, so any rotated copy is made from the
                    // smaller bitmap and its memory stays low.
                    Bitmap decodedBitmap = DecodeSampledBitmapFromFile (filePath, requiredWidth, requiredHeight);
                    bitmap = ExifRotateBitmap (filePath, decodedBitmap);

                    // ExifRotateBitmap hands back its input when no rotation is needed. Recycle
                    // the decoded bitmap only when a rotated copy replaced it, or the returned
                    // bitmap would be unusable.
                    if (bitmap != decodedBitmap)
                    {
                        decodedBitmap?.Recycle();
                    }
                }
                catch (Java.Lang.Exception e)
                {
                    // A Java exception leaves the result null if it occurs before rotation
                    // completes. Other exception types propagate to the caller.
                    Logger.Trace($"[BitmapUtilities:LoadAndRotateAndResampleBitmap] EXCEPTION E={e}");
                }


                Logger.Trace($"[BitmapUtilities:LoadAndRotateAndResampleBitmap] bitmap.ByteCount={bitmap?.ByteCount}");

                return bitmap;
            }

            private static Bitmap ExifRotateBitmap (string filePath, Bitmap bitmap)
            {
                if (null == bitmap)
                {
                    return null;
                }

                ExifInterface exif = new ExifInterface(filePath);
                // A missing tag reads as Normal, which maps to no rotation.
                int orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);
                int rotationAngle = ExifToDegrees(orientation);

                if (rotationAngle == 0)
                {
                    // No need to rotate the bitmap. Just return the same bitmap to the caller.
                    return bitmap;
                }

                using (Matrix matrix = new Matrix ())
                {
                    matrix.PreRotate (rotationAngle);

                    // Builds a new bitmap. For 90 and 270 degrees its width and height are swapped
                    // relative to the input.
                    return Bitmap.CreateBitmap (bitmap, 0, 0, bitmap.Width, bitmap.Height, matrix, true);
                }
            }

            /// <summary>
            /// Gets the exif photo atribute that tells viewers which orientation to display the photo in.
            /// Since the device is stored in landscape, a photo taken in portrait mode will have one of the other
            /// landscape orientations.
            /// This is not the same as the phone's orientation (sensor), which is used by the camera
            /// and the video recorder to determine which orientation to apply to the photo/video when processing the camera input.
            /// </summary>
            /// <returns>The to degrees.</returns>
            /// <param name="exifOrientation">Exif orientation.</param>
            private static int ExifToDegrees (int exifOrientation)
            {
                int rotationAngle;
                // Only the three pure rotations map to an angle. Mirrored and unknown orientations
                // give 0, so those images come back unrotated.
                switch (exifOrientation)
                {
                case (int)Orientation.Rotate90:
                    rotationAngle = 90;
                    break;
                case (int)Orientation.Rotate180:
                    rotationAngle = 180;
                    break;
                case (int)Orientation.Rotate270:
                    rotationAngle = 270;
                    break;
                default:
                    rotationAngle = 0;
                    break;
                }

                return rotationAngle;
            }

            private static Bitmap DecodeSampledBitmapFromFile (
                string filePath,
                int reqWidth,
                int reqHeight)
            {
                // First decode with InJustDecodeBounds=true to check dimensions
                BitmapFactory.Options options = new BitmapFactory.Options();

                // The bounds pass runs only when both sizes are positive. Otherwise the options
                // stay at their defaults and the full image is decoded.
                if (reqWidth > 0 && reqHeight > 0)
                {
                    options.InJustDecodeBounds = true;
                    BitmapFactory.DecodeFile (filePath, options);

                    // Calculate inSampleSize
                    options.InSampleSize = CalculateInSampleSize (options, reqWidth, reqHeight);

                    // Decode bitmap with inSampleSize set
                    options.InJustDecodeBounds = false;
                }
                // InJustDecodeBounds is false here. If it were still true, this call would only
                // fill the Out sizes and return null.
                return BitmapFactory.DecodeFile (filePath, options);
            }

            private static int CalculateInSampleSize (
                BitmapFactory.Options options,
                int reqWidth,
                int reqHeight)
            {
                // Raw height and width of image
                int height = options.OutHeight;
                int width = options.OutWidth;
                int inSampleSize = 1;

                // Example: 4000x3000 requested as 800x600 gives halves of 2000x1500. The loop
                // doubles 1 to 2 to 4, then stops because 1500/4 = 375 is below 600, so 4 is
                // returned and the decode is 1000x750.
                if (height > reqHeight || width > reqWidth)
                {

                    // Calculate ratios of height and width to requested height and width
                    int halfHeight = height / 2;
                    int halfWidth = width / 2;

                    // Calculate the largest inSampleSize value that is a power of 2 and keeps both
                    // height and width larger than the requested height and width.
                    while ((halfHeight / inSampleSize) >= reqHeight
                        && (halfWidth / inSampleSize) >= reqWidth)
                    {
                        inSampleSize *= 2;
                    }
                }

                // Always a power of two and at least 1. It is also 1 when the bounds could not be
                // read and the Out sizes are not above the request.
                return inSampleSize;
            }
        }
    }
}
