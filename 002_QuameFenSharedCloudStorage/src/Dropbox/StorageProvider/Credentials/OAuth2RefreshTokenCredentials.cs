/*
 * Holds an OAuth2 refresh token, which is valid whenever it is neither null nor whitespace. The
 * static check lets a caller test a raw string before building the object, and the instance check
 * applies the same test to RefreshToken.
 */
using System;

namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider.Credentials
{
    public class OAuth2RefreshTokenCredentials : DropboxCredentialsBase, IOAuth2RefreshTokenCredentials 
    {
        /// <summary>
        /// The OAuth2 refresh token.
        /// </summary>
        public String RefreshToken { get; set; }

        public OAuth2RefreshTokenCredentials()
        {
        }

        public static Boolean IsValid( String refreshToken )
        {
            return !String.IsNullOrWhiteSpace(refreshToken);
        }

        public override Boolean IsValid()
        {
            return IsValid(RefreshToken);
        }

        public override bool IsOAuth2()
        {
            return true;
        }
    }
}
