// Stand-in for the Dropbox SDK (Dropbox.Api.Auth): exchanging an OAuth1 token for an OAuth2 one.
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace Dropbox.Api.Auth
{
    public class TokenFromOAuth1Result
    {
        internal TokenFromOAuth1Result(string sOauth2Token)
        {
            Oauth2Token = sOauth2Token;
        }

        public string Oauth2Token { get; }
    }

    public class TokenFromOAuth1Error
    {
        private readonly string m_sTag;
        internal TokenFromOAuth1Error(string sTag) { m_sTag = sTag; }
        public override string ToString() => m_sTag;
    }
}

namespace Dropbox.Api.Auth.Routes
{
    public class AuthAppRoutes
    {
        private static readonly Regex c_oTokenPattern = new Regex("^[A-Za-z0-9._-]+$");

        private readonly string m_sAppKey;
        private readonly string m_sAppSecret;

        internal AuthAppRoutes(string sAppKey, string sAppSecret)
        {
            m_sAppKey    = sAppKey;
            m_sAppSecret = sAppSecret;
        }

        /// <summary>
        /// The OAuth1 account is the one its token names, so the OAuth2 token given back is that
        /// token: it opens the same account folder.
        /// </summary>
        public Task<TokenFromOAuth1Result> TokenFromOauth1Async(string oauth1Token, string oauth1TokenSecret)
        {
            const string ROUTE = "auth/token/from_oauth1";
            if (String.IsNullOrWhiteSpace(m_sAppKey) || String.IsNullOrWhiteSpace(m_sAppSecret))
            {
                throw new AuthException(ROUTE, "invalid_access_token");
            }
            if (oauth1Token == null || oauth1TokenSecret == null
             || !c_oTokenPattern.IsMatch(oauth1Token) || !c_oTokenPattern.IsMatch(oauth1TokenSecret))
            {
                throw new ApiException<TokenFromOAuth1Error>(ROUTE, new TokenFromOAuth1Error("invalid_oauth1_token_info"));
            }
            return Task.FromResult(new TokenFromOAuth1Result(oauth1Token));
        }
    }
}
