using System;

namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider.Credentials
{
    /// <summary>
    /// An OAuth1 token and its secret. Login exchanges them for an OAuth2 token.
    /// </summary>
    public interface IOAuth1Credentials : IDropboxCredentials
    {
        String Token { get; }
        String TokenSecret { get; }
    }
}
