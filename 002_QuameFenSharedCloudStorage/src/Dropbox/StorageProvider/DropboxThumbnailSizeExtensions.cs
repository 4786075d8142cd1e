/*
 * Translates the library's own DropboxThumbnailSize values into the Dropbox SDK's ThumbnailSize
 * singletons. Small, Medium, Large, ExtraLarge and ExtraLarge2 map to 32x32, 64x64, 128x128,
 * 640x480 and 1024x768.
 */
using Dropbox.Api.Files;

namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider
{
    public static class DropboxThumbnailSizeExtensions
    {

        public static ThumbnailSize ConvertToNative(this DropboxThumbnailSize eThumbnailSize)
        {
            // Any value not listed below, such as an out-of-range cast, falls back to 64x64, the
            // same as Medium.
            ThumbnailSize eReturn = ThumbnailSize.W64h64.Instance; //DEFAULT

            switch(eThumbnailSize)
            {
                case DropboxThumbnailSize.Small:
                    eReturn = ThumbnailSize.W32h32.Instance;
                    break;
                case DropboxThumbnailSize.Medium:
                    eReturn = ThumbnailSize.W64h64.Instance;
                    break;
                case DropboxThumbnailSize.Large:
                    eReturn = ThumbnailSize.W128h128.Instance;
                    break;
                case DropboxThumbnailSize.ExtraLarge:
                    eReturn = ThumbnailSize.W640h480.Instance;
                    break;
                case DropboxThumbnailSize.ExtraLarge2:
                    eReturn = ThumbnailSize.W1024h768.Instance;
                    break;
            }
            return eReturn;
        }
    }
}
