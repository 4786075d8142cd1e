using System;

namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider.Credentials
{
    /// <summary>
    /// Credentials for a Dropbox login. IsOAuth2 tells OAuth1 token/secret pairs apart from OAuth2
    /// tokens.
    /// </summary>
    public interface IDropboxCredentials
    {
        Boolean IsValid();
        Boolean IsOAuth2();
    }
}
