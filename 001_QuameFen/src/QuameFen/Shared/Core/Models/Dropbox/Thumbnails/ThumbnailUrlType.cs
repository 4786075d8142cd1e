/*
 * Source kinds for a thumbnail URL: a file or Dropbox.
 */
namespace QuameFen.Shared.Core.Models.Dropbox.Thumbnails
{
    public enum ThumbnailUrlType
    {
        Unknown,
        File,
        Dropbox,
    }
}
