/*
 * Gives the credential kinds a common abstract base, with each subclass deciding whether its
 * values are valid and whether it is OAuth2.
 */
using System;
using QuameFen.Shared.CloudStorage.Common.Diagnostics;

namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider.Credentials
{
    public abstract class DropboxCredentialsBase : IDropboxCredentials
    {
        protected DropboxCredentialsBase()
        {
        }
        public abstract Boolean IsValid();
        public abstract Boolean IsOAuth2();
    }
}
