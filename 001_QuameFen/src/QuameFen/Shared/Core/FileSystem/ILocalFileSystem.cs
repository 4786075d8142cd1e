/*
 * Names of the upload, download, log and LprAssistant folders in local storage.
 */
namespace QuameFen.Shared.Core.FileSystem
{
    public interface ILocalFileSystem
    {
        string UploadFolderName { get; }
        string DownloadFolderName { get; }
        string LogFolderName { get; }
        string LprAssistantFolderName { get; }
    }
}
