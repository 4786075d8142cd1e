namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider
{
    /// <summary>
    /// Thumbnail sizes, smallest first: 32x32, 64x64, 128x128, 640x480 and 1024x768
    /// (see DropboxThumbnailSizeExtensions).
    /// </summary>
    public enum DropboxThumbnailSize
    {
        Small,
        Medium,
        Large,
        ExtraLarge,
        ExtraLarge2
    }
}
