// Stand-in for the Dropbox SDK (Dropbox.Api.Sharing): shared links, kept in a list beside the account's folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;

namespace Dropbox.Api.Sharing
{
    /// <summary>Settings for a new link; a link here is always public and never expires.</summary>
    public class SharedLinkSettings
    {
    }

    public class SharedLinkMetadata
    {
        internal SharedLinkMetadata(string sUrl, string sPathDisplay)
        {
            Url       = sUrl;
            PathLower = sPathDisplay.ToLowerInvariant();
        }

        public string Url { get; }
        public string PathLower { get; }
    }

    public class ListSharedLinksResult
    {
        internal ListSharedLinksResult(IList<SharedLinkMetadata> oLinks)
        {
            Links = oLinks;
        }

        public IList<SharedLinkMetadata> Links { get; }
    }

    public class ListSharedLinksError
    {
        private readonly string m_sTag;
        internal ListSharedLinksError(string sTag) { m_sTag = sTag; }
        public override string ToString() => m_sTag;
    }

    public class CreateSharedLinkWithSettingsError
    {
        private readonly string m_sTag;
        internal CreateSharedLinkWithSettingsError(string sTag) { m_sTag = sTag; }
        public override string ToString() => m_sTag;
    }
}

namespace Dropbox.Api.Sharing.Routes
{
    public class SharingUserRoutes
    {
        private readonly Account m_oAccount;
        private readonly Files.Routes.FilesUserRoutes m_oFiles;

        internal SharingUserRoutes(Account oAccount)
        {
            m_oAccount = oAccount;
            m_oFiles   = new Files.Routes.FilesUserRoutes(oAccount);
        }

        /// <summary>
        /// The links made for the path (with directOnly, for that path alone; otherwise for it and
        /// what lies inside it), or all the account's links when no path is given. Links of deleted
        /// files are gone with them.
        /// </summary>
        public Task<ListSharedLinksResult> ListSharedLinksAsync(string path = null, string cursor = null, bool? directOnly = null)
        {
            const string ROUTE = "sharing/list_shared_links";
            IEnumerable<SharedLinkMetadata> oLinks = Links(ROUTE);
            if (path != null)
            {
                var oTarget = Target(ROUTE, path);
                if (oTarget == null)
                {
                    throw new ApiException<ListSharedLinksError>(ROUTE, new ListSharedLinksError("path/not_found"));
                }
                string sLower = oTarget.PathDisplay.ToLowerInvariant();
                oLinks = oLinks.Where(l => l.PathLower == sLower || ((directOnly != true) && l.PathLower.StartsWith(sLower + "/")));
            }
            // The cursor argument is never read here, so every matching link comes back in one
            // result, whereas Dropbox's route can split a long list into pages and take a cursor
            // to continue.
            return Task.FromResult(new ListSharedLinksResult(oLinks.ToList()));
        }

        /// <summary>
        /// The settings argument is ignored and every link is made the same way, whereas Dropbox
        /// applies the settings given, such as visibility or an expiry time.
        /// </summary>
        public Task<SharedLinkMetadata> CreateSharedLinkWithSettingsAsync(string path, SharedLinkSettings settings = null)
        {
            const string ROUTE = "sharing/create_shared_link_with_settings";
            var oTarget = Target(ROUTE, path);
            if (oTarget == null)
            {
                throw new ApiException<CreateSharedLinkWithSettingsError>(ROUTE, new CreateSharedLinkWithSettingsError("path/not_found"));
            }
            string sLower = oTarget.PathDisplay.ToLowerInvariant();
            if (Links(ROUTE).Any(l => l.PathLower == sLower))
            {
                throw new ApiException<CreateSharedLinkWithSettingsError>(ROUTE, new CreateSharedLinkWithSettingsError("shared_link_already_exists"));
            }
            File.AppendAllLines(m_oAccount.LinksFile(ROUTE), new[] { oTarget.PathDisplay });
            return Task.FromResult(Link(oTarget.PathDisplay));
        }

        private Files.Metadata Target(string sRoute, string sPath)
        {
            string sLocal = m_oAccount.Local(sRoute, sPath);
            return sLocal == null ? null : m_oFiles.Describe(sRoute, sLocal);
        }

        /// <summary>The account's links whose files still exist.</summary>
        private IEnumerable<SharedLinkMetadata> Links(string sRoute)
        {
            string sFile = m_oAccount.LinksFile(sRoute);
            var oPaths = File.Exists(sFile) ? File.ReadAllLines(sFile) : new string[0];
            return oPaths.Where(p => Target(sRoute, p) != null).Select(Link).ToList();
        }

        /// <summary>A stable URL for the account's path: the same file always gets the same link.</summary>
        private SharedLinkMetadata Link(string sPathDisplay)
        {
            byte[] byHash = SHA256.HashData(Encoding.UTF8.GetBytes(m_oAccount.Token + ":" + sPathDisplay.ToLowerInvariant()));
            string sId = Convert.ToHexString(byHash, 0, 8).ToLowerInvariant();
            string sName = Uri.EscapeDataString(sPathDisplay.Substring(sPathDisplay.LastIndexOf('/') + 1));
            return new SharedLinkMetadata("https://www.dropbox.com/s/" + sId + "/" + sName + "?dl=0", sPathDisplay);
        }
    }
}
