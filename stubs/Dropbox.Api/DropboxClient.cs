// Stand-in for the Dropbox SDK (Dropbox.Api): the clients, their config and the exceptions, over a local folder.
using System;
using System.IO;
using System.Text.RegularExpressions;
using Dropbox.Api.Auth.Routes;
using Dropbox.Api.Files.Routes;
using Dropbox.Api.Sharing.Routes;
using Dropbox.Api.Users.Routes;

namespace Dropbox.Api
{
    /// <summary>Options for a client. Nothing in it changes how the local folder is used.</summary>
    public class DropboxClientConfig
    {
    }

    /// <summary>
    /// A user client. Its token names the account: the account's files live in
    /// $DROPBOX_STANDIN_ROOT/TOKEN (default ./device/dropbox/TOKEN), made on first use.
    /// </summary>
    public class DropboxClient : IDisposable
    {
        public DropboxClient(string oauth2AccessToken)
            : this(oauth2AccessToken, (DropboxClientConfig)null)
        {
        }

        public DropboxClient(string oauth2AccessToken, DropboxClientConfig config)
        {
            var oAccount = new Account(oauth2AccessToken);
            Files   = new FilesUserRoutes(oAccount);
            Sharing = new SharingUserRoutes(oAccount);
            Users   = new UsersUserRoutes(oAccount);
        }

        // A refresh token stays valid for its account; the app key and secret must be given to use it.
        public DropboxClient(string oauth2RefreshToken, string appKey, string appSecret)
            : this(oauth2RefreshToken, appKey, appSecret, null)
        {
        }

        public DropboxClient(string oauth2RefreshToken, string appKey, string appSecret, DropboxClientConfig config)
            : this(String.IsNullOrWhiteSpace(appKey) || String.IsNullOrWhiteSpace(appSecret) ? null : oauth2RefreshToken, config)
        {
        }

        public FilesUserRoutes Files { get; }
        public SharingUserRoutes Sharing { get; }
        public UsersUserRoutes Users { get; }

        public void Dispose()
        {
        }
    }

    /// <summary>An app client, for the calls made with the app key and secret.</summary>
    public class DropboxAppClient : IDisposable
    {
        public DropboxAppClient(string appKey, string appSecret)
        {
            Auth = new AuthAppRoutes(appKey, appSecret);
        }

        public AuthAppRoutes Auth { get; }

        public void Dispose()
        {
        }
    }

    public class DropboxException : Exception
    {
        public DropboxException(string message) : base(message)
        {
        }
    }

    /// <summary>A route's own error, as the route's error union.</summary>
    public class ApiException<TError> : DropboxException
    {
        public ApiException(string route, TError errorResponse)
            : base(route + "/" + errorResponse)
        {
            ErrorResponse = errorResponse;
        }

        public TError ErrorResponse { get; }
    }

    /// <summary>The token was refused (missing or malformed).</summary>
    public class AuthException : DropboxException
    {
        public AuthException(string route, string reason) : base(route + "/" + reason)
        {
        }
    }

    public class RetryException : DropboxException
    {
        public RetryException(string message) : base(message)
        {
        }
    }

    public class RateLimitException : DropboxException
    {
        public RateLimitException(int retryAfter) : base("too_many_requests")
        {
            RetryAfter = retryAfter;
        }

        public int RetryAfter { get; }
    }

    /// <summary>One account: a folder named by its token, and the file beside it that lists its shared links.</summary>
    internal class Account
    {
        private static readonly Regex c_oTokenPattern = new Regex("^[A-Za-z0-9._-]+$");

        private readonly string m_sToken;

        public Account(string sToken)
        {
            m_sToken = sToken;
        }

        public string Token => m_sToken;

        /// <summary>The account's folder; a missing or malformed token is refused as Dropbox refuses it.</summary>
        public string Root(string sRoute)
        {
            if (String.IsNullOrEmpty(m_sToken) || !c_oTokenPattern.IsMatch(m_sToken) || m_sToken.StartsWith("."))
            {
                throw new AuthException(sRoute, "invalid_access_token");
            }
            string sRoot = Environment.GetEnvironmentVariable("DROPBOX_STANDIN_ROOT");
            if (String.IsNullOrEmpty(sRoot))
            {
                sRoot = Path.Combine("device", "dropbox");
            }
            string sFolder = Path.GetFullPath(Path.Combine(sRoot, m_sToken));
            Directory.CreateDirectory(sFolder);
            return sFolder;
        }

        public string LinksFile(string sRoute) => Root(sRoute) + ".links";

        /// <summary>
        /// The local path for a Dropbox path ("" is the root, others start with "/"), or null when
        /// the path is malformed. Trailing slashes are dropped.
        /// </summary>
        public string Local(string sRoute, string sPath)
        {
            string sRoot = Root(sRoute);
            if (sPath == null || (sPath.Length > 0 && sPath[0] != '/'))
            {
                return null;
            }
            string sTrimmed = sPath.TrimEnd('/');
            if (sTrimmed.Length == 0)
            {
                return sPath.Length == 0 ? sRoot : null;
            }
            foreach (var sPart in sTrimmed.Substring(1).Split('/'))
            {
                if (sPart.Length == 0 || sPart == "." || sPart == ".." || sPart.IndexOf('\\') >= 0)
                {
                    return null;
                }
            }
            return Path.Combine(sRoot, sTrimmed.Substring(1).Replace('/', Path.DirectorySeparatorChar));
        }

        /// <summary>The Dropbox path ("/a/b") of a local path inside the account.</summary>
        public string Remote(string sRoute, string sLocal)
        {
            return "/" + Path.GetRelativePath(Root(sRoute), sLocal).Replace(Path.DirectorySeparatorChar, '/');
        }
    }
}
