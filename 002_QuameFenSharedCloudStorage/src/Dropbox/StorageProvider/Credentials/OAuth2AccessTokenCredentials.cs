/*
 * Holds an OAuth2 access token and reports itself as OAuth2.
 */
using System;
using QuameFen.Shared.CloudStorage.Common.Diagnostics;

namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider.Credentials
{
    public class OAuth2AccessTokenCredentials : DropboxCredentialsBase, IOAuth2AccessTokenCredentials
    {
        /// <summary>
        /// The OAuth2 access token.
        /// </summary>
        public String AccessToken { get; set; }

        public OAuth2AccessTokenCredentials()
        {
        }

        /// <summary>
        /// Needs a non-blank token and a blank secret, so a token arriving with a secret fails here
        /// and matches OAuth1Credentials.IsValid instead. The instance check passes null for the
        /// secret, leaving only the token to decide.
        /// </summary>
        public static Boolean IsValid(String token, String tokenSecret)
        {
            return !String.IsNullOrWhiteSpace(token) && String.IsNullOrWhiteSpace(tokenSecret);
        }

        public override Boolean IsValid()
        {
            return IsValid(AccessToken, null);
        }

        public override bool IsOAuth2()
        {
            return true;
        }
    }
}
