using System;
using QuameFen.Shared.CloudStorage.Common.Diagnostics;

namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider.Credentials
{
    public static class DropboxCredentialsFactory
    {
        /// <summary>
        /// Create one of the credential handlers based on the input values. It will determine
        /// which version of the OAuth tokens were specified and just return that credential back
        /// to the caller to execute.
        /// </summary>
        /// <param name="token">OAuth2 access token, or the OAuth1 token.</param>
        /// <param name="tokenSecret">Token secret used in OAuth1</param>
        /// <param name="refreshToken">OAuth2 refresh token</param>
        public static IDropboxCredentials Create(String token, String tokenSecret, String refreshToken )
        {
            IDropboxCredentials oReturn = null;

            if(OAuth2RefreshTokenCredentials.IsValid(refreshToken))
            {
                oReturn = new OAuth2RefreshTokenCredentials()
                {
                    RefreshToken = refreshToken
                };
            }
            else if(OAuth2AccessTokenCredentials.IsValid(token, tokenSecret))
            {
                oReturn = new OAuth2AccessTokenCredentials()
                {
                    AccessToken = token
                };
            }
            else if (OAuth1Credentials.IsValid(token, tokenSecret))
            {
                oReturn = new OAuth1Credentials()
                {
                    Token = token,
                    TokenSecret = tokenSecret
                };
            }

            return oReturn;
        }

    }
}
