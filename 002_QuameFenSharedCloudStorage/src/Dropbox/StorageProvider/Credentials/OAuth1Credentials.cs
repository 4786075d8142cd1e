/*
 * Holds a token and token secret for OAuth1. Both must be non-blank for the credentials to be
 * valid, and IsOAuth2 returns false so callers can tell this kind from the two OAuth2 kinds.
 */
using System;

namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider.Credentials
{
    public class OAuth1Credentials : DropboxCredentialsBase, IOAuth1Credentials 
    {
        public String Token { get; set; }
        public String TokenSecret { get; set; }

        public OAuth1Credentials()
        {

        }

        public static Boolean IsValid(String token, String tokenSecret )
        {
            return !String.IsNullOrWhiteSpace(token) && !String.IsNullOrWhiteSpace(tokenSecret);
        }

        public override Boolean IsValid()
        {
            return IsValid(Token, TokenSecret);
        }

        public override Boolean IsOAuth2()
        {
            return false; //OAUTH1
        }
       
    }
}
