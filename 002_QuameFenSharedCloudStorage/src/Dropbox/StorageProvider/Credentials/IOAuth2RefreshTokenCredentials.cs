/*
 * Credentials holding an OAuth2 refresh token for a Dropbox login.
 */
using System;

namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider.Credentials
{
    public interface IOAuth2RefreshTokenCredentials : IDropboxCredentials
    {
        String RefreshToken { get; }
    }
}
