// Stand-in for the Dropbox SDK (Dropbox.Api.Files): files and folders of the account's local folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Dropbox.Api.FileProperties;
using Dropbox.Api.Stone;

namespace Dropbox.Api.Stone
{
    public interface IDownloadResponse<out TResponse> : IDisposable
    {
        TResponse Response { get; }
        Task<byte[]> GetContentAsByteArrayAsync();
    }
}

namespace Dropbox.Api.Files
{
    /// <summary>
    /// Only the name and display path are kept here; the SDK's metadata also carries a lower-case
    /// path, and its file metadata an id, revision, content hash and modified times.
    /// </summary>
    public class Metadata
    {
        internal Metadata(string sName, string sPathDisplay)
        {
            Name        = sName;
            PathDisplay = sPathDisplay;
        }

        public string Name { get; }
        public string PathDisplay { get; }
        public bool IsFile => this is FileMetadata;
        public FileMetadata AsFile => this as FileMetadata;
        public bool IsFolder => this is FolderMetadata;

        public override string ToString() => PathDisplay;
    }

    public class FileMetadata : Metadata
    {
        internal FileMetadata(string sPathDisplay, ulong ulSize)
            : base(sPathDisplay.Substring(sPathDisplay.LastIndexOf('/') + 1), sPathDisplay)
        {
            Size = ulSize;
        }

        public ulong Size { get; }
    }

    public class FolderMetadata : Metadata
    {
        internal FolderMetadata(string sPathDisplay)
            : base(sPathDisplay.Substring(sPathDisplay.LastIndexOf('/') + 1), sPathDisplay)
        {
        }
    }

    public class ListFolderResult
    {
        internal ListFolderResult(IList<Metadata> oEntries, string sCursor, bool bHasMore)
        {
            Entries = oEntries;
            Cursor  = sCursor;
            HasMore = bHasMore;
        }

        public IList<Metadata> Entries { get; }
        /// <summary>Where the next page starts, for ListFolderContinueAsync.</summary>
        public string Cursor { get; }
        public bool HasMore { get; }
    }

    /// <summary>A shared link to list instead of a path; listing through links is not offered here.</summary>
    public class SharedLink
    {
    }

    /// <summary>
    /// Only Overwrite exists here, while the SDK also has Add and Update; UploadAsync takes a null
    /// mode as Add.
    /// </summary>
    public class WriteMode
    {
        private WriteMode()
        {
        }

        public sealed class Overwrite : WriteMode
        {
            public static readonly Overwrite Instance = new Overwrite();
        }
    }

    /// <summary>
    /// The SDK also offers W256h256, W480h320, W960h640 and W2048h1536; here no size is ever read.
    /// </summary>
    public class ThumbnailSize
    {
        private ThumbnailSize()
        {
        }

        public sealed class W32h32 : ThumbnailSize { public static readonly W32h32 Instance = new W32h32(); }
        public sealed class W64h64 : ThumbnailSize { public static readonly W64h64 Instance = new W64h64(); }
        public sealed class W128h128 : ThumbnailSize { public static readonly W128h128 Instance = new W128h128(); }
        public sealed class W640h480 : ThumbnailSize { public static readonly W640h480 Instance = new W640h480(); }
        public sealed class W1024h768 : ThumbnailSize { public static readonly W1024h768 Instance = new W1024h768(); }
    }

    // ---- Error unions: each holds its Dropbox tag ("path/not_found", ...) ----

    public class LookupError
    {
        /// <summary>
        /// Tags are plain strings here, with only IsNotFound tested, whereas the SDK gives each tag
        /// of the union its own subclass and Is/As members.
        /// </summary>
        private readonly string m_sTag;
        internal LookupError(string sTag) { m_sTag = sTag; }
        public bool IsNotFound => m_sTag == "not_found";
        public override string ToString() => m_sTag;
    }

    public class WriteError
    {
        private readonly string m_sTag;
        internal WriteError(string sTag) { m_sTag = sTag; }
        public bool IsConflict => m_sTag.StartsWith("conflict");
        public override string ToString() => m_sTag;
    }

    public class CreateFolderError
    {
        private CreateFolderError()
        {
        }

        public bool IsPath => this is Path;
        public Path AsPath => this as Path;

        public sealed class Path : CreateFolderError
        {
            public Path(WriteError value) { Value = value; }
            public WriteError Value { get; }
            public override string ToString() => "path/" + Value;
        }
    }

    /// <summary>
    /// Only the path_lookup case exists here; the SDK's DeleteError also has path_write,
    /// too_many_write_operations and too_many_files.
    /// </summary>
    public class DeleteError
    {
        private DeleteError()
        {
        }

        public bool IsPathLookup => this is PathLookup;
        public PathLookup AsPathLookup => this as PathLookup;

        public sealed class PathLookup : DeleteError
        {
            public PathLookup(LookupError value) { Value = value; }
            public LookupError Value { get; }
            public override string ToString() => "path_lookup/" + Value;
        }
    }

    public class UploadError
    {
        private readonly string m_sTag;
        internal UploadError(string sTag) { m_sTag = sTag; }
        public override string ToString() => m_sTag;
    }

    public class DownloadError
    {
        private readonly string m_sTag;
        internal DownloadError(string sTag) { m_sTag = sTag; }
        public override string ToString() => m_sTag;
    }

    public class ListFolderError
    {
        private readonly string m_sTag;
        internal ListFolderError(string sTag) { m_sTag = sTag; }
        public override string ToString() => m_sTag;
    }

    public class ListFolderContinueError
    {
        private readonly string m_sTag;
        internal ListFolderContinueError(string sTag) { m_sTag = sTag; }
        public override string ToString() => m_sTag;
    }

    public class ThumbnailError
    {
        private readonly string m_sTag;
        internal ThumbnailError(string sTag) { m_sTag = sTag; }
        public override string ToString() => m_sTag;
    }

    internal class DownloadResponse : IDownloadResponse<FileMetadata>
    {
        private readonly byte[] m_byContent;

        public DownloadResponse(FileMetadata oResponse, byte[] byContent)
        {
            Response    = oResponse;
            m_byContent = byContent;
        }

        public FileMetadata Response { get; }
        public Task<byte[]> GetContentAsByteArrayAsync() => Task.FromResult(m_byContent);
        /// <summary>
        /// Nothing is held open here because the bytes are already in memory; the SDK's response
        /// wraps an HTTP response that Dispose releases.
        /// </summary>
        public void Dispose() { }
    }
}

namespace Dropbox.Api.Files.Routes
{
    public class FilesUserRoutes
    {
        /// <summary>The Basic plan's allocation, in bytes.</summary>
        internal const ulong ALLOCATED = 2UL * 1024 * 1024 * 1024;

        // The image kinds Dropbox makes thumbnails of, with the bytes each file starts with.
        private static readonly Dictionary<string, byte[][]> c_oImageKinds = new Dictionary<string, byte[][]>(StringComparer.OrdinalIgnoreCase)
        {
            { ".jpg",  new[] { new byte[] { 0xFF, 0xD8, 0xFF } } },
            { ".jpeg", new[] { new byte[] { 0xFF, 0xD8, 0xFF } } },
            { ".png",  new[] { new byte[] { 0x89, 0x50, 0x4E, 0x47 } } },
            { ".gif",  new[] { new byte[] { 0x47, 0x49, 0x46, 0x38 } } },
            { ".bmp",  new[] { new byte[] { 0x42, 0x4D } } },
            { ".tif",  new[] { new byte[] { 0x49, 0x49, 0x2A, 0x00 }, new byte[] { 0x4D, 0x4D, 0x00, 0x2A } } },
            { ".tiff", new[] { new byte[] { 0x49, 0x49, 0x2A, 0x00 }, new byte[] { 0x4D, 0x4D, 0x00, 0x2A } } },
        };

        private readonly Account m_oAccount;

        internal FilesUserRoutes(Account oAccount)
        {
            m_oAccount = oAccount;
        }

        public Task<FolderMetadata> CreateFolderAsync(string path)
        {
            const string ROUTE = "files/create_folder";
            string sLocal = m_oAccount.Local(ROUTE, path);
            if (sLocal == null || sLocal == m_oAccount.Root(ROUTE))
            {
                throw new ApiException<CreateFolderError>(ROUTE, new CreateFolderError.Path(new WriteError("malformed_path")));
            }
            if (Directory.Exists(sLocal) || File.Exists(sLocal))
            {
                throw new ApiException<CreateFolderError>(ROUTE, new CreateFolderError.Path(new WriteError(Directory.Exists(sLocal) ? "conflict/folder" : "conflict/file")));
            }
            try
            {
                // Missing parent folders are made too; a file in the way is a conflict.
                Directory.CreateDirectory(sLocal);
            }
            catch (IOException)
            {
                throw new ApiException<CreateFolderError>(ROUTE, new CreateFolderError.Path(new WriteError("conflict/file")));
            }
            return Task.FromResult(new FolderMetadata(m_oAccount.Remote(ROUTE, sLocal)));
        }

        public Task<Metadata> DeleteAsync(string path)
        {
            const string ROUTE = "files/delete";
            string sLocal = m_oAccount.Local(ROUTE, path);
            if (sLocal == null || sLocal == m_oAccount.Root(ROUTE))
            {
                throw new ApiException<DeleteError>(ROUTE, new DeleteError.PathLookup(new LookupError("malformed_path")));
            }
            Metadata oMetadata = Describe(ROUTE, sLocal);
            if (oMetadata == null)
            {
                throw new ApiException<DeleteError>(ROUTE, new DeleteError.PathLookup(new LookupError("not_found")));
            }
            if (oMetadata.IsFolder)
            {
                Directory.Delete(sLocal, true);
            }
            else
            {
                File.Delete(sLocal);
            }
            return Task.FromResult(oMetadata);
        }

        public Task<FileMetadata> UploadAsync(string path, WriteMode mode = null, Stream body = null)
        {
            const string ROUTE = "files/upload";
            string sLocal = m_oAccount.Local(ROUTE, path);
            if (sLocal == null || sLocal == m_oAccount.Root(ROUTE))
            {
                throw new ApiException<UploadError>(ROUTE, new UploadError("path/malformed_path"));
            }
            if (Directory.Exists(sLocal))
            {
                throw new ApiException<UploadError>(ROUTE, new UploadError("path/conflict/folder"));
            }
            // Without Overwrite the mode is "add": an existing file is a conflict.
            if (File.Exists(sLocal) && !(mode is WriteMode.Overwrite))
            {
                throw new ApiException<UploadError>(ROUTE, new UploadError("path/conflict/file"));
            }

            // No 150 MB cap on one request is checked here, though Dropbox's upload route has one;
            // only the account's allocation limits the size.
            var oBuffer = new MemoryStream();
            body?.CopyTo(oBuffer);
            byte[] byContent = oBuffer.ToArray();

            ulong ulReplaced = File.Exists(sLocal) ? (ulong)new FileInfo(sLocal).Length : 0;
            if (Used(ROUTE) - ulReplaced + (ulong)byContent.Length > ALLOCATED)
            {
                throw new ApiException<UploadError>(ROUTE, new UploadError("path/insufficient_space"));
            }
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(sLocal));
            }
            catch (IOException)
            {
                throw new ApiException<UploadError>(ROUTE, new UploadError("path/conflict/file"));
            }
            File.WriteAllBytes(sLocal, byContent);
            return Task.FromResult(new FileMetadata(m_oAccount.Remote(ROUTE, sLocal), (ulong)byContent.Length));
        }

        public Task<IDownloadResponse<FileMetadata>> DownloadAsync(string path)
        {
            const string ROUTE = "files/download";
            string sLocal = m_oAccount.Local(ROUTE, path);
            if (sLocal == null)
            {
                throw new ApiException<DownloadError>(ROUTE, new DownloadError("path/malformed_path"));
            }
            if (!File.Exists(sLocal))
            {
                throw new ApiException<DownloadError>(ROUTE, new DownloadError(Directory.Exists(sLocal) ? "path/not_file" : "path/not_found"));
            }
            byte[] byContent = File.ReadAllBytes(sLocal);
            var oMetadata = new FileMetadata(m_oAccount.Remote(ROUTE, sLocal), (ulong)byContent.Length);
            return Task.FromResult<IDownloadResponse<FileMetadata>>(new DownloadResponse(oMetadata, byContent));
        }

        /// <summary>
        /// Lists the folder ("" is the root), a page at a time: a page holds at most limit entries
        /// (2,000 without one), and HasMore tells that ListFolderContinueAsync gives the next.
        /// Media info, deleted entries, shared members, mounted folders and property groups do not
        /// arise in a local folder.
        /// </summary>
        public Task<ListFolderResult> ListFolderAsync( string path
                                                     , bool recursive = false
                                                     , bool includeMediaInfo = false
                                                     , bool includeDeleted = false
                                                     , bool includeHasExplicitSharedMembers = false
                                                     , bool includeMountedFolders = true
                                                     , uint? limit = null
                                                     , SharedLink sharedLink = null
                                                     , TemplateFilterBase includePropertyGroups = null
                                                     , bool includeNonDownloadableFiles = true)
        {
            // limit becomes the page size as given, without the 1 to 2,000 range that Dropbox
            // keeps.
            return Task.FromResult(ListPage("files/list_folder", path, recursive, (int)(limit ?? PAGE_SIZE), 0));
        }

        /// <summary>The next page of the listing that the cursor comes from.</summary>
        public Task<ListFolderResult> ListFolderContinueAsync(string cursor)
        {
            const string ROUTE = "files/list_folder/continue";
            // The cursor is "OFFSET|PAGESIZE|RECURSIVE|PATH", as ListPage makes it.
            string[] sParts = cursor?.Split('|', 4);
            if (sParts == null || sParts.Length != 4 || !int.TryParse(sParts[0], out int iOffset)
                || !int.TryParse(sParts[1], out int iPageSize) || !bool.TryParse(sParts[2], out bool bRecursive))
            {
                throw new ApiException<ListFolderContinueError>(ROUTE, new ListFolderContinueError("reset"));
            }
            return Task.FromResult(ListPage(ROUTE, sParts[3], bRecursive, iPageSize, iOffset));
        }

        private const int PAGE_SIZE = 2000;

        private ListFolderResult ListPage(string sRoute, string path, bool recursive, int iPageSize, int iOffset)
        {
            string sLocal = m_oAccount.Local(sRoute, path);
            if (sLocal == null)
            {
                throw new ApiException<ListFolderError>(sRoute, new ListFolderError("path/malformed_path"));
            }
            if (!Directory.Exists(sLocal))
            {
                throw new ApiException<ListFolderError>(sRoute, new ListFolderError(File.Exists(sLocal) ? "path/not_folder" : "path/not_found"));
            }
            var oOption = recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;
            List<string> oLocals = Directory.EnumerateFileSystemEntries(sLocal, "*", oOption)
                                            .OrderBy(s => s, StringComparer.Ordinal)
                                            .ToList();
            // Unlike Dropbox, where continuing after the last page reports later changes, each
            // page here comes from a fresh listing: an offset past the end gives an empty page,
            // and entries added or removed meanwhile shift what later pages hold.
            int iNext = iOffset + iPageSize;
            List<Metadata> oEntries = oLocals.Skip(iOffset).Take(iPageSize).Select(s => Describe(sRoute, s)).ToList();
            return new ListFolderResult(oEntries, $"{iNext}|{iPageSize}|{recursive}|{path}", iNext < oLocals.Count);
        }

        /// <summary>The thumbnail is the image itself, for the image kinds Dropbox makes thumbnails of.</summary>
        public Task<IDownloadResponse<FileMetadata>> GetThumbnailAsync(string path, ThumbnailSize size = null)
        {
            // size is ignored, and the bytes come back unscaled, while Dropbox scales the image to
            // the requested size (64 by 64 when none is given) and sends JPEG by default.
            const string ROUTE = "files/get_thumbnail";
            string sLocal = m_oAccount.Local(ROUTE, path);
            if (sLocal == null || !File.Exists(sLocal))
            {
                throw new ApiException<ThumbnailError>(ROUTE, new ThumbnailError(sLocal == null ? "path/malformed_path" : "path/not_found"));
            }
            if (!c_oImageKinds.TryGetValue(Path.GetExtension(sLocal), out var oSignatures))
            {
                throw new ApiException<ThumbnailError>(ROUTE, new ThumbnailError("unsupported_extension"));
            }
            byte[] byContent = File.ReadAllBytes(sLocal);
            if (!oSignatures.Any(s => byContent.Length >= s.Length && byContent.Take(s.Length).SequenceEqual(s)))
            {
                throw new ApiException<ThumbnailError>(ROUTE, new ThumbnailError("unsupported_image"));
            }
            var oMetadata = new FileMetadata(m_oAccount.Remote(ROUTE, sLocal), (ulong)byContent.Length);
            return Task.FromResult<IDownloadResponse<FileMetadata>>(new DownloadResponse(oMetadata, byContent));
        }

        /// <summary>Bytes held by all the account's files.</summary>
        internal ulong Used(string sRoute)
        {
            return (ulong)new DirectoryInfo(m_oAccount.Root(sRoute)).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
        }

        internal Metadata Describe(string sRoute, string sLocal)
        {
            if (File.Exists(sLocal))
            {
                return new FileMetadata(m_oAccount.Remote(sRoute, sLocal), (ulong)new FileInfo(sLocal).Length);
            }
            if (Directory.Exists(sLocal))
            {
                return new FolderMetadata(m_oAccount.Remote(sRoute, sLocal));
            }
            return null;
        }
    }
}
