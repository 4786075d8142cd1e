/*
 * Cloud storage events: file created, file uploaded and upload complete.
 */
namespace QuameFen.Shared.Core.Messenger
{
    public enum CloudStorageEvent
    {
        Unknown,
        FileCreated,
        FileUploaded,
        UploadComplete
    }
}
