/*
 * Credentials holding an OAuth2 access token for a Dropbox login.
 */
using System;

namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider.Credentials
{
    public interface IOAuth2AccessTokenCredentials : IDropboxCredentials
    {
        String AccessToken { get; }
    }
}
