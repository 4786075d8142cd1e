/*
 * Wraps the Dropbox .NET SDK behind the shared CloudStorageProvider contract, so callers can
 * create and delete folders, upload, download and delete files, list folder contents, produce
 * shared links and thumbnails, and read space usage. The constructor only checks and stores the
 * credentials and optional client config. Login must then run to build the DropboxClient held in
 * m_oClient, because every other operation calls through that field. Each operation checks its
 * arguments, then isLoggedIn, then calls the SDK inside try/catch. Failures come back as a
 * StorageResultTypeEnum code, a null value or an empty list, and are written to the trace log
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Dropbox.Api;
using Dropbox.Api.Auth;
using Dropbox.Api.Files;
using Dropbox.Api.FileProperties;
using Dropbox.Api.Sharing;
using Dropbox.Api.Users;
using Newtonsoft.Json;

using QuameFen.Shared.CloudStorage.Common.Diagnostics;
using QuameFen.Shared.CloudStorage.Common.FileSystem;
using QuameFen.Shared.CloudStorage.Common.StorageProvider;
using QuameFen.Shared.CloudStorage.Common.Utilities;
using QuameFen.Shared.CloudStorage.Dropbox.StorageProvider.Credentials;

namespace QuameFen.Shared.CloudStorage.Dropbox.StorageProvider
{
    /// <summary>
    /// Provider bound to provider id 1 through the base constructor. Instances hold one credentials
    /// object and, once Login succeeds, one SDK client shared by every operation, so calls on one
    /// instance use the same authenticated session.
    /// </summary>
    public class DropboxStorageProvider : CloudStorageProvider
    {
        //---------------------------------------------------------------------------

        public const int CLOUD_STORAGE_PROVIDER_DROPBOX = 1;

        //---------------------------------------------------------------------------

        private const string DROPBOX_APP_KEY_PROD    = "YOUR_DROPBOX_APP_KEY_PROD";
        /// <summary>
        /// These four private constants form two key/secret pairs. Only the pair named by the
        /// public constants below reaches any SDK call.
        /// </summary>
        private const string DROPBOX_APP_SECRET_PROD = "YOUR_DROPBOX_APP_SECRET_PROD";
        private const string DROPBOX_APP_KEY_TEST    = "YOUR_DROPBOX_APP_KEY_TEST";
        private const string DROPBOX_APP_SECRET_TEST = "YOUR_DROPBOX_APP_SECRET_TEST";

        /// <summary>
        /// Login passes DROPBOX_APP_KEY and DROPBOX_APP_SECRET both to the refresh-token client and
        /// to the OAuth1 token exchange, so the key and the secret must come from the same pair.
        /// </summary>
        public const string DROPBOX_APP_KEY    = DROPBOX_APP_KEY_PROD;
        public const string DROPBOX_APP_SECRET = DROPBOX_APP_SECRET_PROD;

        //---------------------------------------------------------------------------

#region For unit testing

        protected DropboxClient m_oClient = null;

        /// <summary>
        /// Set once by the constructor after validation. Login type-tests it to choose how to
        /// authenticate, and isLoggedIn re-runs its IsValid check before every operation.
        /// </summary>
        protected IDropboxCredentials DropboxCredentials
        { get; set; }

        /// <summary>
        /// Optional SDK configuration that may be null. Login picks the DropboxClient constructor
        /// overload that matches whether it is present.
        /// </summary>
        protected DropboxClientConfig DropboxClientConfig
        { get; set; }

#endregion

        //---------------------------------------------------------------------------

        public DropboxStorageProvider( IDropboxCredentials dropboxCredentials
                                     , DropboxClientConfig dropboxClientConfig = null)
        : base(CLOUD_STORAGE_PROVIDER_DROPBOX)
        {
            // The null-conditional chain lets this trace run before the null check below, logging
            // an empty type name instead of throwing NullReferenceException.
            Logger.Trace("[DropboxStorageProvider:DropboxStorageProvider] dropboxCredentials type is " + dropboxCredentials?.GetType()?.Name);

            //Check Credentials
            if ((dropboxCredentials == null) || (!dropboxCredentials.IsValid()))
            {
                // Null credentials and credentials whose IsValid returns false are both rejected
                // here, so a constructed provider always starts with usable credentials and no
                // network call has been made.
                throw new ArgumentException("[DropboxStorageProvider:DropboxStorageProvider] DropboxStorageProvider requires valid IDropboxCredentials.  Check the credentials and try again.");
            }

            //Fix issues with some framework versions which don't default to use TLS v1.2
            // https://www.dropbox.com/developers/blog/58/how-to-resolve-could-not-create-ssltls-secure-channel-issue#api-v2
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

            // Nothing contacts Dropbox at construction time. The SecurityProtocol assignment just
            // above is process-wide: it replaces the protocol set for every
            // ServicePointManager-based connection in the application, not only this provider's.
            DropboxCredentials    = dropboxCredentials;
            DropboxClientConfig   = dropboxClientConfig;
            Logger.Trace("[DropboxStorageProvider:DropboxStorageProvider] DropboxCredentials type is " + DropboxCredentials?.GetType()?.Name);
        }

        //---------------------------------------------------------------------------

        protected bool IsOAuth2(IDropboxCredentials dropboxCredentials)
        {
            // True only for the two OAuth2 credential interfaces. OAuth1 credentials, or any other
            // IDropboxCredentials implementation, give false.
            return (dropboxCredentials is IOAuth2AccessTokenCredentials)
                || (dropboxCredentials is IOAuth2RefreshTokenCredentials);
        }

        //---------------------------------------------------------------------------

        public override List<string> getAuthenticationDetails()
        {
            // The result holds zero entries when no credentials are stored and one entry
            // otherwise. That entry is the Json.NET serialization of the credentials object,
            // carrying whatever public members its runtime type exposes, tokens included.
            var oReturn = new List<string>();

            if (DropboxCredentials != null)
            {
                oReturn.Add(JsonConvert.SerializeObject(DropboxCredentials));
            }

            return oReturn;
        }

        //---------------------------------------------------------------------------

        public bool isLoggedIn()
        {
            // Only re-checks the stored credentials: it neither looks at m_oClient nor calls
            // Dropbox. A true result therefore does not prove that Login ran or succeeded. Null
            // credentials give false.
            return DropboxCredentials?.IsValid() ?? false;
        }

        //---------------------------------------------------------------------------

        public bool createSession()
        {
            // Has no side effect and always reports success. The Dropbox client has no separate
            // session step beyond Login.
            return true;
        }

        //---------------------------------------------------------------------------

        public async Task<bool> Login()
        {
            // Stays false unless the account lookup below completes. Every exception is caught, so
            // Login never throws and callers only see true or false.
            bool bSuccess = false;

            //Start the Stopwatch
            var oStopwatch = new Stopwatch();
            oStopwatch.Start();

            Logger.Trace("[DropboxStorageProvider:Login]");

            Logger.Trace("[DropboxStorageProvider:Login] DropboxCredentials type is " + DropboxCredentials?.GetType()?.Name);

            try
            {
                // Refresh-token credentials are checked first. The client receives the refresh
                // token together with the app key and secret, so the SDK can obtain access tokens
                // itself instead of relying on a fixed one.
                var oOAuth2RefreshTokenCredentials = DropboxCredentials as IOAuth2RefreshTokenCredentials;
                if (oOAuth2RefreshTokenCredentials != null)
                {
                    if (DropboxClientConfig != null)
                    {
                        m_oClient = new DropboxClient(oOAuth2RefreshTokenCredentials.RefreshToken, DROPBOX_APP_KEY, DROPBOX_APP_SECRET, DropboxClientConfig);
                    }
                    else
                    {
                        m_oClient = new DropboxClient(oOAuth2RefreshTokenCredentials.RefreshToken, DROPBOX_APP_KEY, DROPBOX_APP_SECRET);
                    }
                }
                else
                {
                    // Remains null when the credentials are neither OAuth1 nor an OAuth2 access
                    // token, or when the OAuth1 exchange returns null. The client is still
                    // constructed with that value, and any exception it causes is caught below,
                    // leaving bSuccess false.
                    string sAccessToken = null;

                    //Check OAuth1 credentials
                    var oOAuth1Credentials = DropboxCredentials as IOAuth1Credentials;
                    if (oOAuth1Credentials != null)
                    {
                        // The OAuth1 exchange is an app-authenticated call, so it uses an app
                        // client built from key and secret rather than a user token.
                        var oDropboxAppClient = new DropboxAppClient(DROPBOX_APP_KEY, DROPBOX_APP_SECRET);

                        // Trades the OAuth1 token and secret for an OAuth2 token. The new token is
                        // only kept in the local variable and never written back to the
                        // credentials, so every Login with OAuth1 credentials repeats the
                        // exchange.
                        TokenFromOAuth1Result oTokenFromOAuth1Result = await oDropboxAppClient.Auth.TokenFromOauth1Async(oOAuth1Credentials.Token
                                                                                                                       , oOAuth1Credentials.TokenSecret)
                                                                                               .ConfigureAwait(false);
                        if (oTokenFromOAuth1Result != null)
                        {
                            sAccessToken = oTokenFromOAuth1Result.Oauth2Token;
                        }
                    }
                    else
                    {
                        //Check OAuth2 credentials
                        var oOAuth2AccessTokenCredentials = DropboxCredentials as IOAuth2AccessTokenCredentials;
                        if (oOAuth2AccessTokenCredentials != null)
                        {
                            sAccessToken = oOAuth2AccessTokenCredentials.AccessToken;
                        }
                    }

                    // Only whether a token exists is traced, never the token itself.
                    Logger.Trace("[DropboxStorageProvider:Login] accessToken is " + (String.IsNullOrEmpty(sAccessToken) ? "missing" : "present"));
                    if (DropboxClientConfig != null)
                    {
                        m_oClient = new DropboxClient(sAccessToken, DropboxClientConfig);
                    }
                    else
                    {
                        m_oClient = new DropboxClient(sAccessToken);
                    }
                }

                // m_oClient is assigned before the account call below. If that call fails, the
                // field still holds the new client, and later operations will use it even though
                // Login returned false.
                Logger.Trace("[DropboxStorageProvider:Login] bSuccess=" + JsonConvert.SerializeObject(m_oClient, Formatting.Indented));

                // This account request is the real credential check: an invalid or revoked token
                // throws here, which skips the success flag and lands in one of the catch blocks.
                var oFullAccount = await m_oClient.Users.GetCurrentAccountAsync()
                                                  .ConfigureAwait(false);

                // The success trace includes the account email returned by Dropbox.
                Logger.Trace("[DropboxStorageProvider:Login] oFullAccount.Email=" + oFullAccount.Email);
                bSuccess = true;
            }
            catch (RetryException e)
            {
                // A retry condition reported by the SDK is logged and swallowed. Login does not
                // retry; the caller gets false and decides whether to call again.
                Logger.Trace("[DropboxStorageProvider:Login] RetryException.Message=" + e.Message);
                Logger.Trace("[DropboxStorageProvider:Login] RetryException=" + e.ToString());
            }
            catch (RateLimitException e)
            {
                // RetryAfter is logged so that whoever reads the trace can see how long Dropbox
                // asked to wait before the next request.
                Logger.Trace("[DropboxStorageProvider:Login] RateLimitException.Message=" + e.Message);
                Logger.Trace("[DropboxStorageProvider:Login] " + String.Format("RateLimitException.RetryAfter={0}", e.RetryAfter));
                Logger.Trace("[DropboxStorageProvider:Login] RateLimitException=" + e.ToString());
            }
            catch (Exception e)
            {
                // Catch-all for every other failure, including a null token or a network error. It
                // too results in false.
                Logger.Trace(String.Format("[DropboxStorageProvider:Login] E={0}", e));
            }

            //Stop the stopwatch
            oStopwatch.Stop();
            // The "c" format prints the constant TimeSpan form, for example 1234 ms prints as
            // 00:00:01.2340000.
            Logger.Trace("[DropboxStorageProvider:Login] Elapsed=" + TimeSpan.FromMilliseconds(oStopwatch.ElapsedMilliseconds).ToString("c"));

            //Exit
            Logger.Trace("[DropboxStorageProvider:Login] bSuccess=" + String.Format("{0}", bSuccess));
            // True only when an SDK client was built and the current-account request returned
            // without throwing.
            return bSuccess;
        }

        //---------------------------------------------------------------------------

        protected string RemoveTrailingSeparatorCharacters(string sPath)
        {
            // TrimEnd removes every trailing separator, not just one. On Windows "\Jobs\42\\"
            // becomes "\Jobs\42", and on any platform "/Jobs/42//" becomes "/Jobs/42". A bare "/"
            // becomes an empty string, and a null input is returned unchanged.
            if (sPath != null)
            {
                sPath = sPath.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            }
            return sPath;
        }

        //---------------------------------------------------------------------------

        public async override Task<StorageResultTypeEnum> CreateFolder(CloudFolderName oCloudFolderName)
        {
            //Result
            StorageResultTypeEnum eReturn = StorageResultTypeEnum.ErrorGeneral;

            // eReturn starts as ErrorGeneral, so any path that neither succeeds nor hits a
            // specific error branch reports ErrorGeneral. Utils.forceString supplies the "NULL!!"
            // text when the argument is null.
            Logger.Trace("[DropboxStorageProvider:CreateFolder] oCloudFolderName=" + Utils.forceString(oCloudFolderName, "NULL!!"));

            //Validate inputs
            if (oCloudFolderName != null)
            {
                //Check Login
                if (isLoggedIn())
                {
                    try
                    {
                        Logger.Trace("[DropboxStorageProvider:CreateFolder] oCloudFolderName.getRemotePath()=" + Utils.forceString(oCloudFolderName.getRemotePath(), "NULL!!"));

                        //Remove the unnecessary trailing separator character; seems to help folder downloads, ie Get File List, create and delete.
                        string sPath = oCloudFolderName.getRemotePath();
                        // The folder path is trimmed before use, so "/Jobs/42/" is sent as
                        // "/Jobs/42".
                        if (sPath != null)
                        {
                            sPath = RemoveTrailingSeparatorCharacters(sPath);
                        }
                        Logger.Trace("[DropboxStorageProvider:CreateFolder] sPath=" + Utils.forceString(sPath, "NULL!!"));

                        // The inner try handles only the SDK's typed CreateFolder errors. Anything
                        // else, such as a null m_oClient or a network failure, falls to the outer
                        // catch and leaves ErrorGeneral.
                        try
                        {
                            //Create the folder
                            var oFolderMetadata = await m_oClient.Files.CreateFolderAsync(sPath)
                                                              .ConfigureAwait(false);

                            // The returned metadata is only traced; nothing in it affects the
                            // result.
                            if (oFolderMetadata != null)
                            {
                                Logger.Trace("[DropboxStorageProvider:CreateFolder] oFolderMetadata=" + oFolderMetadata.ToString());
                            }

                            //Creation successful!
                            eReturn = StorageResultTypeEnum.Success;
                        }
                        catch (ApiException<CreateFolderError> ex)
                        {
                            // Any path conflict, such as an existing entry at that path, is mapped
                            // to Success. Calling CreateFolder twice on the same path therefore
                            // succeeds both times, so callers can use it as "ensure folder
                            // exists".
                            Logger.Trace("[DropboxStorageProvider:CreateFolder] ApiException: " + ex.Message);

                            // Check for conflict
                            if (ex.ErrorResponse.IsPath && ex.ErrorResponse.AsPath.Value.IsConflict)
                            {
                                Logger.Trace("[DropboxStorageProvider:CreateFolder] Folder already exists");

                                //Map this to a successful result
                                eReturn = StorageResultTypeEnum.Success;
                            }

                            // eReturn is still ErrorGeneral here unless the conflict branch ran,
                            // so the full exception is logged only for unmapped API errors.
                            if (eReturn != StorageResultTypeEnum.Success)
                            {
                                Logger.Trace("[DropboxStorageProvider:CreateFolder] EXCEPTION E=" + ex.ToString());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Reached for exceptions that are not typed CreateFolder errors. The
                        // result stays ErrorGeneral.
                        Logger.Trace("[DropboxStorageProvider:CreateFolder] EXCCEPTION E=" + e.ToString());
                    }
                }

                //Invalid credentials or session
                else
                {
                    Logger.Trace("[DropboxStorageProvider:CreateFolder] Login error");
                    // Credentials failed IsValid, so no API call was attempted.
                    eReturn = StorageResultTypeEnum.ErrorLogin;
                }
            }

            //Validation error
            else
            {
                Logger.Trace("[DropboxStorageProvider:CreateFolder] Validation error");
                // Only a null folder name is rejected; an empty or root path is passed through to
                // Dropbox.
                eReturn = StorageResultTypeEnum.ErrorValidation;
            }

            Logger.Trace("[DropboxStorageProvider:CreateFolder] eReturn=" + eReturn.ToString());
            // One of Success, ErrorLogin, ErrorValidation or ErrorGeneral.
            return eReturn;
        }

        //---------------------------------------------------------------------------

        public async override Task<StorageResultTypeEnum> DeleteFolder(CloudFolderName oCloudFolderName)
        {
            //Result
            StorageResultTypeEnum eReturn = StorageResultTypeEnum.ErrorGeneral;

            // Same validation, login check and trailing-separator trimming as CreateFolder, but it
            // deletes the path. Dropbox deletes a folder together with everything inside it.
            Logger.Trace("[DropboxStorageProvider:DeleteFolder] oCloudFolderName=" + Utils.forceString(oCloudFolderName, "NULL!!"));

            //Validate inputs
            if (oCloudFolderName != null)
            {
                //Check Login
                if (isLoggedIn())
                {
                    // The outer try catches failures that are not typed delete errors, including a
                    // call through a client that Login never created.
                    try
                    {
                        //Remove the unnecessary trailing separator character; seems to help folder downloads, ie Get File List, create and delete.
                        string sPath = oCloudFolderName.getRemotePath();
                        if (sPath != null)
                        {
                            sPath = RemoveTrailingSeparatorCharacters(sPath);
                        }

                        Logger.Trace("[DropboxStorageProvider:DeleteFolder] Deleting folder.  Please wait...");

                        try
                        {
                            //Delete the folder
                            var oFolderMetadata = await m_oClient.Files.DeleteAsync(sPath)
                                                              .ConfigureAwait(false);

                            // The delete result is metadata for whatever was removed and is used
                            // for tracing only.
                            if (oFolderMetadata != null)
                            {
                                Logger.Trace("[DropboxStorageProvider:DeleteFolder] oFolderMetadata=" + oFolderMetadata.ToString());
                            }

                            //Deletion successful!
                            eReturn = StorageResultTypeEnum.Success;
                        }
                        catch (ApiException<DeleteError> ex)
                        {
                            // A typed delete error arrives here. The path is examined for
                            // not-found before the result is decided.
                            Logger.Trace("[DropboxStorageProvider:DeleteFolder] ApiException: " + ex.Message);

                            // Check for not found
                            if (ex.ErrorResponse.IsPathLookup && ex.ErrorResponse.AsPathLookup.Value.IsNotFound)
                            {
                                Logger.Trace("[DropboxStorageProvider:CreateFolder] Folder not found");

                                //Map this to a successful result
                                eReturn = StorageResultTypeEnum.Success;
                            }

                            // Any other delete error, for example a permission or conflict
                            // response, keeps ErrorGeneral and has its full text logged.
                            if (eReturn != StorageResultTypeEnum.Success)
                            {
                                Logger.Trace("[DropboxStorageProvider:CreateFolder] EXCEPTION E=" + ex.ToString());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Non-API failures leave ErrorGeneral.
                        Logger.Trace("[DropboxStorageProvider:DeleteFolder] EXCCEPTION E=" + e.ToString());
                    }
                }

                //Invalid credentials or session
                else
                {
                    Logger.Trace("[DropboxStorageProvider:DeleteFolder] Login error");
                    // Login check failed; Dropbox was not called.
                    eReturn = StorageResultTypeEnum.ErrorLogin;
                }
            }

            //Validation error
            else
            {
                Logger.Trace("[DropboxStorageProvider:DeleteFolder] Validation error");
                // A null folder name gives ErrorValidation without any network call.
                eReturn = StorageResultTypeEnum.ErrorValidation;
            }

            Logger.Trace("[DropboxStorageProvider:DeleteFolder] eReturn=" + eReturn.ToString());
            return eReturn;
        }

        //---------------------------------------------------------------------------

        public async override Task<StorageResultTypeEnum> PutFile( CloudFile     oFile
                                                                 , CloudFileName oFileName)
        {
            //Result
            StorageResultTypeEnum eReturn = StorageResultTypeEnum.ErrorGeneral;

            // Both arguments are traced before validation, so a null argument still appears in the
            // log as "NULL!!".
            Logger.Trace("[DropboxStorageProvider:PutFile] oFile=" + Utils.forceString(oFile, "NULL!!"));
            Logger.Trace("[DropboxStorageProvider:PutFile] oFileName=" + Utils.forceString(oFileName, "NULL!!"));

            //Validate inputs
            if ((oFile != null) && (oFile.Length > 0)
             && (oFileName != null))
            {
                //Check Login
                if (isLoggedIn())
                {
                    // Validation above also rejects a zero-length file, so an empty upload is
                    // reported as ErrorValidation rather than creating an empty remote file.
                    try
                    {
                        //Remove the unnecessary trailing separator character; seems to help folder downloads, ie Get File List, create and delete.
                        string sPath = oFileName.getRemotePath();
                        if (sPath != null)
                        {
                            sPath = RemoveTrailingSeparatorCharacters(sPath);
                        }
                        // The filename is read separately because the upload path is assembled
                        // from folder and name below, unlike GetFile, which uses the absolute path
                        // directly.
                        string sFileName = oFileName.getFilename();
                        Logger.Trace("[DropboxStorageProvider:PutFile] sPath=" + (sPath != null ? sPath : "NULL!!"));
                        Logger.Trace("[DropboxStorageProvider:PutFile] sFileName=" + (sFileName != null ? sFileName : "NULL!!"));

                        try
                        {
                            //Write the file to Dropbox
                            using (var mem = new MemoryStream(oFile.Bytes))
                            {
                                Logger.Trace("[DropboxStorageProvider:PutFile] Uploading.  Please wait...");

                                // The path is the trimmed folder, a slash and the filename, for
                                // example "/Jobs/42/" with "a.jpg" gives "/Jobs/42/a.jpg".
                                // Overwrite mode replaces any existing file at that path instead
                                // of failing or renaming. The whole byte array is sent from memory
                                // in a single upload request.
                                var oFileMetadata = await m_oClient.Files.UploadAsync(path:sPath + "/" + sFileName
                                                                                    , mode:WriteMode.Overwrite.Instance
                                                                                    , body:mem)
                                                                    .ConfigureAwait(false);

                                // Upload metadata is traced only; success is decided by the call
                                // completing without an exception.
                                if (oFileMetadata != null)
                                {
                                    Logger.Trace("[DropboxStorageProvider:PutFile] oFileMetadata=" + oFileMetadata.ToString());
                                }
                            }

                            //Upload successful!
                            eReturn = StorageResultTypeEnum.Success;
                        }
                        catch (ApiException<UploadError> ex)
                        {
                            // Typed upload errors are not mapped to any other result, so they
                            // always report ErrorGeneral.
                            Logger.Trace("[DropboxStorageProvider:PutFile] ApiException: " + ex.Message);

                            if (eReturn != StorageResultTypeEnum.Success)
                            {
                                Logger.Trace("[DropboxStorageProvider:PutFile] EXCEPTION E=" + ex.ToString());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Any other exception during the upload lands here with ErrorGeneral.
                        Logger.Trace("[DropboxStorageProvider:PutFile] File not found. E=" + e.ToString());
                    }
                }

                //Invalid credentials or session
                else
                {
                    Logger.Trace("[DropboxStorageProvider:PutFile] Login error");
                    // Credentials are invalid; nothing was uploaded.
                    eReturn = StorageResultTypeEnum.ErrorLogin;
                }
            }

            //Validation error
            else
            {
                Logger.Trace("[DropboxStorageProvider:PutFile] Validation error");
                // Covers a null file, an empty file and a null file name.
                eReturn = StorageResultTypeEnum.ErrorValidation;
            }

            Logger.Trace("[DropboxStorageProvider:PutFile] eReturn=" + eReturn.ToString());
            return eReturn;
        }

        //---------------------------------------------------------------------------

        public async override Task<GetFileResult> GetFile(CloudFileName oFileName)
        {
            //Get File result
            GetFileResult oResult = new GetFileResult();
            // The result object starts as ErrorGeneral with no file, so every failure path returns
            // File as null.
            oResult.Result = StorageResultTypeEnum.ErrorGeneral;
            oResult.File   = null;

            Logger.Trace("[DropboxStorageProvider:GetFile] oFileName=" + Utils.forceString(oFileName, "NULL!!"));

            //Validate inputs
            if (oFileName != null)
            {
                //Check Login
                if (isLoggedIn())
                {
                    try
                    {
                        // Uses the file name's absolute remote path as is, with no trimming,
                        // because it names a file rather than a folder.
                        string sPath = oFileName.getRemoteAbsolutePath();

                        Logger.Trace("[DropboxStorageProvider:GetFile] Downloading.  Please wait...");
                        // DownloadAsync returns a response whose body is read separately below. A
                        // missing file or a failed request throws and goes to the catch.
                        var oResponse = await m_oClient.Files.DownloadAsync(sPath)
                                                       .ConfigureAwait(false);

                        //Get the file
                        byte[] oFileBytes = null;
                        if (oResponse != null)
                        {
                            // The whole file is buffered in memory as one byte array.
                            oFileBytes = await oResponse.GetContentAsByteArrayAsync()
                                                        .ConfigureAwait(false);
                        }

                        // The download is complete at this point, but success is still decided by
                        // whether the buffered content holds any bytes.
                        Logger.Trace("[DropboxStorageProvider:GetFile] Download complete");

                        //Check for the file contents
                        if ((oFileBytes != null) && (oFileBytes.Length > 0))
                        {
                            //Save the file 
                            oResult.File   = new CloudFile(oFileBytes);
                            // Success needs at least one byte. A zero-length remote file leaves
                            // Result as ErrorGeneral and File as null, the same outcome as a
                            // download error.
                            oResult.Result = StorageResultTypeEnum.Success;
                        }
                    }
                    catch (Exception e)
                    {
                        // Every download failure, including not found, is reported as
                        // ErrorGeneral; this method does not distinguish not found from other
                        // errors.
                        Logger.Trace("[DropboxStorageProvider:GetFile] File not found. E=" + e.ToString());
                    }
                }

                //Invalid credentials or session
                else
                {
                    Logger.Trace("[DropboxStorageProvider:GetFile] Login error");
                    // Credentials failed IsValid; File stays null.
                    oResult.Result = StorageResultTypeEnum.ErrorLogin;
                }
            }

            //Validation error
            else
            {
                Logger.Trace("[DropboxStorageProvider:GetFile] Validation error");
                // Null file name.
                oResult.Result = StorageResultTypeEnum.ErrorValidation;
            }

            Logger.Trace("[DropboxStorageProvider:GetFile] oResult.Result=" + oResult.Result.ToString());
            // Callers must check Result before reading File, which is null on every non-success
            // path.
            return oResult;
        }

        //---------------------------------------------------------------------------

        public async override Task<StorageResultTypeEnum> DeleteFile(CloudFileName oFileName)
        {
            //Result
            StorageResultTypeEnum eReturn = StorageResultTypeEnum.ErrorGeneral;

            // Deletes one file by its absolute remote path; the flow matches DeleteFolder.
            Logger.Trace("[DropboxStorageProvider:DeleteFile] oFileName=" + Utils.forceString(oFileName, "NULL!!"));

            //Validate inputs
            if (oFileName != null)
            {
                //Check Login
                if (isLoggedIn())
                {
                    try
                    {
                        // No separator trimming here, unlike the folder methods.
                        string sPath = oFileName.getRemoteAbsolutePath();

                        Logger.Trace("[DropboxStorageProvider:DeleteFile] Deleting.  Please wait...");

                        try
                        {
                            //Delete the file
                            var oMetadata = await m_oClient.Files.DeleteAsync(sPath)
                                                          .ConfigureAwait(false);

                            // The delete metadata is traced only.
                            if (oMetadata != null)
                            {
                                Logger.Trace("[DropboxStorageProvider:DeleteFile] oMetadata=" + oMetadata.ToString());
                            }

                            //Deletion successful!
                            eReturn = StorageResultTypeEnum.Success;
                        }
                        catch (ApiException<DeleteError> ex)
                        {
                            // Typed delete errors are examined for not found before deciding the
                            // result.
                            Logger.Trace("[DropboxStorageProvider:DeleteFile] ApiException: " + ex.Message);

                            // Check for not found
                            if (ex.ErrorResponse.IsPathLookup && ex.ErrorResponse.AsPathLookup.Value.IsNotFound)
                            {
                                // A missing file is treated as already deleted, so the method
                                // reports Success and repeated calls are harmless.
                                Logger.Trace("[DropboxStorageProvider:DeleteFile] File not found");

                                //Map this to a successful result
                                eReturn = StorageResultTypeEnum.Success;
                            }

                            // Other delete errors keep ErrorGeneral and log the full exception.
                            if (eReturn != StorageResultTypeEnum.Success)
                            {
                                Logger.Trace("[DropboxStorageProvider:DeleteFile] EXCEPTION E=" + ex.ToString());
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Non-API failures also leave ErrorGeneral.
                        Logger.Trace("[DropboxStorageProvider:DeleteFile] EXCEPTION E=" + e.ToString());
                    }
                }

                //Invalid credentials or session
                else
                {
                    Logger.Trace("[DropboxStorageProvider:DeleteFile] Login error");
                    // Invalid credentials; no request was sent.
                    eReturn = StorageResultTypeEnum.ErrorLogin;
                }
            }

            //Validation error
            else
            {
                Logger.Trace("[DropboxStorageProvider:DeleteFile] Validation error");
                // Null file name.
                eReturn = StorageResultTypeEnum.ErrorValidation;
            }

            Logger.Trace("[DropboxStorageProvider:DeleteFile] eReturn=" + eReturn.ToString());
            // One of Success, ErrorLogin, ErrorValidation or ErrorGeneral.
            return eReturn;
        }

        //---------------------------------------------------------------------------

        protected async Task<List<string>> ListItems(string sPath, bool bIncludeFiles, bool bIncludeFolders, bool bRecurseFolders, int iLevel)
        {
            //Return values
            List<string> oItems = new List<string>();

            //Start the Stopwatch
            var oStopwatch = new Stopwatch();
            oStopwatch.Start();

            // ListItems has no try/catch, so any SDK failure, at any depth of recursion,
            // propagates to the public caller. iLevel only feeds this trace and grows by one per
            // folder level.
            Logger.Trace("[DropboxStorageProvider:ListItems] iLevel=" + iLevel.ToString());
            // The entries come from ListFolderAsync and every following page of the listing.
            var oFolderResult = await m_oClient.Files.ListFolderAsync(sPath)
                                               .ConfigureAwait(false);
            // The first page is copied into a list so that later pages can be appended to it.
            var oEntries = new List<Metadata>(oFolderResult.Entries);
            // Dropbox pages long listings. Each ListFolderContinueAsync call uses the latest
            // cursor and the loop stops when HasMore is false, so oEntries holds the complete
            // direct contents of the folder before any filtering.
            while (oFolderResult.HasMore)
            {
                oFolderResult = await m_oClient.Files.ListFolderContinueAsync(oFolderResult.Cursor)
                                               .ConfigureAwait(false);
                oEntries.AddRange(oFolderResult.Entries);
            }

            //Parse each item
            foreach (var item in oEntries)
            {
                // Anything that is not a folder goes to the file branch.
                if (item.IsFolder)
                {
                    Logger.Trace("[DropboxStorageProvider:ListItems] Found folder!");

                    //Check for folders
                    if (bIncludeFolders == true)
                    {
                        // PathDisplay is the full path with display casing. With recursion on, a
                        // subfolder's items are appended immediately after that folder is handled,
                        // giving a depth-first order. For example, "/A" holding "b.txt" and folder
                        // "C" with "d.txt" yields "/A/b.txt" and "/A/C/d.txt" when only files are
                        // included.
                        oItems.Add(item.PathDisplay);
                    }

                    //Check for recursive listing
                    if (bRecurseFolders == true)
                    {
                        //Always increment the level before recursing
                        oItems.AddRange(await ListItems(item.PathDisplay, bIncludeFiles, bIncludeFolders, bRecurseFolders, iLevel + 1).ConfigureAwait(false));
                    }
                }
                else
                {
                    // A file entry is added only when bIncludeFiles is set; recursion never
                    // happens from this branch.
                    Logger.Trace("[DropboxStorageProvider:ListItems] Found file!");

                    //Check for files
                    if (bIncludeFiles == true)
                    {
                        oItems.Add(item.PathDisplay);
                    }
                }
            }

            //Stop the stopwatch
            oStopwatch.Stop();
            // Each recursive level logs its own elapsed time, so a deep tree produces one timing
            // line per folder visited.
            Logger.Trace("[DropboxStorageProvider:ListItems] Elapsed=" + TimeSpan.FromMilliseconds(oStopwatch.ElapsedMilliseconds).ToString("c"));

            //Exit
            Logger.Trace("[DropboxStorageProvider:ListItems] oItems=" + string.Join(", ", oItems.ToArray()));
            // Returns full paths, not names relative to sPath, and can be empty.
            return oItems;
        }

        //---------------------------------------------------------------------------

        public async override Task<List<CloudFileName>> ListFiles(CloudFolderName oCloudFolderName)
        {
            // The single-argument overload lists only the folder's direct files, with no
            // recursion.
            return await ListFiles(oCloudFolderName, false)
                        .ConfigureAwait(false);
        }

        //---------------------------------------------------------------------------

        public async override Task<List<CloudFileName>> ListFiles(CloudFolderName oCloudFolderName, bool bRecursive)
        {
            //Result
            StorageResultTypeEnum eReturn = StorageResultTypeEnum.ErrorGeneral;

            //List of Cloud File Names
            List<CloudFileName> oFileNames = new List<CloudFileName>();

            //Start the Stopwatch
            var oStopwatch = new Stopwatch();
            oStopwatch.Start();

            Logger.Trace("[DropboxStorageProvider:ListFiles] oCloudFolderName=" + Utils.forceString(oCloudFolderName, "NULL!!"));

            //Validate inputs
            if (oCloudFolderName != null)
            {
                //Check Login
                if (isLoggedIn())
                {
                    try
                    {
                        // Asks ListItems for files only, never folders, starting at level 0 from
                        // the trimmed folder path. A listing failure anywhere in the tree abandons
                        // the whole call.
                        List<string> sFilenames = await ListItems(RemoveTrailingSeparatorCharacters(oCloudFolderName.getRemotePath()), true, false, bRecursive, 0).ConfigureAwait(false);

                        //Parse each entry and add result
                        foreach (var sPath in sFilenames)
                        {
                            Logger.Trace("[DropboxStorageProvider:ListFiles]   File sPath=" + sPath);
                            // Each CloudFileName is built from the full display path returned by
                            // ListItems.
                            oFileNames.Add(new CloudFileName(sPath));
                        }

                        //Listing successful!
                        eReturn = StorageResultTypeEnum.Success;
                    }
                    catch (Exception e)
                    {
                        // The listing throws before anything is added, so the returned list is
                        // empty. eReturn is only traced, so callers cannot tell a failure from an
                        // empty folder by the return value.
                        Logger.Trace("[DropboxStorageProvider:ListFiles] Files not found. E=" + e.ToString());
                    }
                }

                //Invalid credentials or session
                else
                {
                    Logger.Trace("[DropboxStorageProvider:ListFiles] Login error");
                    // With invalid credentials the method still returns an empty list; the code is
                    // only logged.
                    eReturn = StorageResultTypeEnum.ErrorLogin;
                }
            }

            //Validation error
            else
            {
                Logger.Trace("[DropboxStorageProvider:ListFiles] Validation error");
                // A null folder also returns an empty list.
                eReturn = StorageResultTypeEnum.ErrorValidation;
            }

            //Stop the stopwatch
            oStopwatch.Stop();
            // Elapsed time covers the whole recursive listing.
            Logger.Trace("[DropboxStorageProvider:ListFiles] Elapsed=" + TimeSpan.FromMilliseconds(oStopwatch.ElapsedMilliseconds).ToString("c"));

            //Exit
            Logger.Trace("[DropboxStorageProvider:ListFiles] eReturn=" + eReturn.ToString());
            // The file list is returned on every path; eReturn never leaves this method.
            return oFileNames;
        }

        //---------------------------------------------------------------------------

        public async Task<List<string>> ListShareURLs( CloudFolderName oCloudFolderName
                                                     , bool            bRecursive
                                                     , bool            bDirectDownload = true)
        {
            //Result
            StorageResultTypeEnum eReturn = StorageResultTypeEnum.ErrorGeneral;

            //List of URLs
            List<string> oURLs = new List<string>();

            // Produces one shared link per file found under the folder, reusing an existing link
            // when there is one and creating one otherwise.
            Logger.Trace("[DropboxStorageProvider:ListShareURLs] oCloudFolderName=" + Utils.forceString(oCloudFolderName, "NULL!!"));
            Logger.Trace("[DropboxStorageProvider:ListShareURLs] bDirectDownload=" + bDirectDownload.ToString());

            //Validate inputs
            if (oCloudFolderName != null)
            {
                //Check Login
                if (isLoggedIn())
                {
                    try
                    {
                        // Same file-only listing as ListFiles, so bRecursive controls whether
                        // subfolders' files get links too.
                        List<string> sFilenames = await ListItems(RemoveTrailingSeparatorCharacters(oCloudFolderName.getRemotePath()), true, false, bRecursive, 0).ConfigureAwait(false);

                        //Parse each entry and add result
                        foreach (var sPath in sFilenames)
                        {
                            //First get the list in case the link already exists
                            SharedLinkMetadata oSharedLinkMetadata = null;

                            //LIST Shared Link
                            try
                            {
                                // Links are looked up first because creating a link for a file
                                // that already has one fails with an API error.
                                Logger.Trace("[DropboxStorageProvider:ListShareURLs] LIST the link");
                                // The third argument asks only for links made directly on this
                                // file, so a link on a parent folder is not returned as the file's
                                // link.
                                var oListSharedLinksResult = await m_oClient.Sharing
                                                                            .ListSharedLinksAsync(sPath,
                                                                                                    null,
                                                                                                    true)
                                                                            .ConfigureAwait(false);

                                //Find any matching result - there should only be at most one.
                                if ((oListSharedLinksResult != null)
                                 && (oListSharedLinksResult.Links != null))
                                {
                                    //Loop through the results
                                    foreach (var oLink in oListSharedLinksResult.Links)
                                    {
                                        // Every link in the result overwrites the previous one, so
                                        // when more than one comes back, the last one is used.
                                        Logger.Trace("[DropboxStorageProvider:ListShareURLs] LIST Url=" + oLink.Url);
                                        oSharedLinkMetadata = oLink;
                                    }
                                }
                            }
                            catch (ApiException<ListSharedLinksError> ex)
                            {
                                // A failed lookup is logged and not fatal: the method falls
                                // through and tries to create a link.
                                Logger.Trace("[DropboxStorageProvider:ListShareURLs] LIST ApiException: " + ex.Message);

                                // eReturn stays ErrorGeneral throughout the loop, so this full
                                // exception log runs for every lookup error.
                                if (eReturn != StorageResultTypeEnum.Success)
                                {
                                    Logger.Trace("[DropboxStorageProvider:ListShareURLs] LIST EXCEPTION E=" + ex.ToString());
                                }
                            }

                            //Check if we need to create one
                            if (oSharedLinkMetadata == null)
                            {
                                //CREATE Shared Link
                                try
                                {
                                    // Only reached when no existing link was found. A null
                                    // settings argument creates the link with Dropbox's default
                                    // settings.
                                    Logger.Trace("[DropboxStorageProvider:ListShareURLs] CREATE the link");
                                    oSharedLinkMetadata = await m_oClient.Sharing
                                                                         .CreateSharedLinkWithSettingsAsync(sPath, null)
                                                                         .ConfigureAwait(false);
                                }
                                catch (ApiException<CreateSharedLinkWithSettingsError> ex)
                                {
                                    // A failed create is logged and the file is skipped below; the
                                    // remaining files are still processed.
                                    Logger.Trace("[DropboxStorageProvider:ListShareURLs] CREATE ApiException: " + ex.Message);

                                    if (eReturn != StorageResultTypeEnum.Success)
                                    {
                                        Logger.Trace("[DropboxStorageProvider:ListShareURLs] CREATE EXCEPTION E=" + ex.ToString());
                                    }
                                }
                            }

                            //Record the URL
                            if (oSharedLinkMetadata != null)
                            {
                                // The trace always shows the direct-download form, even when
                                // bDirectDownload is false.
                                Logger.Trace("[DropboxStorageProvider:ListShareURLs] File URL=" + oSharedLinkMetadata.Url.Replace("?dl=0", "?dl=1"));

                                string sTempURL = null;

                                if (bDirectDownload)
                                {
                                    // Swapping "?dl=0" for "?dl=1" turns the preview link into a
                                    // direct-download link, for example "...photo.jpg?dl=0"
                                    // becomes "...photo.jpg?dl=1". If the URL does not contain
                                    // that exact text, it is returned unchanged.
                                    sTempURL = oSharedLinkMetadata.Url.Replace("?dl=0", "?dl=1");
                                }
                                else
                                {
                                    sTempURL = oSharedLinkMetadata.Url;
                                }

                                //Add the URL to the list
                                oURLs.Add(sTempURL);
                            }

                            //Log that the metadata is missing
                            else
                            {
                                // Files without a link are dropped, so oURLs can hold fewer
                                // entries than there are files and its positions do not line up
                                // with the file list.
                                Logger.Trace("[DropboxStorageProvider:ListShareURLs] WARNING - NO SHARED LINK FOR FILE");
                            }

                            //Cleanup
                            oSharedLinkMetadata = null;
                        }

                        //Listing successful!
                        eReturn = StorageResultTypeEnum.Success;
                    }
                    catch (Exception e)
                    {
                        // An exception from the listing, or from anything other than the typed
                        // link errors, stops the loop. URLs collected so far are kept and
                        // returned.
                        Logger.Trace("[DropboxStorageProvider:ListShareURLs] URL not found. E=" + e.ToString());
                    }
                }

                //Invalid credentials or session
                else
                {
                    Logger.Trace("[DropboxStorageProvider:ListShareURLs] Login error");
                    // With invalid credentials the returned list is empty.
                    eReturn = StorageResultTypeEnum.ErrorLogin;
                }
            }

            //Validation error
            else
            {
                Logger.Trace("[DropboxStorageProvider:ListShareURLs] Validation error");
                // A null folder gives an empty list.
                eReturn = StorageResultTypeEnum.ErrorValidation;
            }

            //Dump the results
            DumpURLs(oURLs, "SHARE");

            //Exit
            Logger.Trace("[DropboxStorageProvider:ListShareURLs] eReturn=" + eReturn.ToString());
            // The URL list is returned on every path; the result code is only traced.
            return oURLs;
        }

        //---------------------------------------------------------------------------

        protected void DumpURLs(List<string> oURLs, string sLabel)
        {
            //Dump the results
            if (oURLs != null)
            {
                // A null list, an empty list and a populated list each get a distinct trace line.
                if (oURLs.Count > 0)
                {
                    int i = 0;
                    foreach (var sURL in oURLs)
                    {
                        // Entries are numbered from 0 in list order, prefixed by the caller's
                        // label, such as "SHARE".
                        Logger.Trace("[DropboxStorageProvider:DumpURLs] " + sLabel + " sURLs(" + i.ToString()+"}=" + sURL);
                        i++;
                    }
                }
                else
                {
                    // An empty list logs one line rather than nothing, so an empty result is
                    // visible in the trace.
                    Logger.Trace("[DropboxStorageProvider:DumpURLs] " + sLabel + " is EMPTY");
                }
            }
            else
            {
                // A null list is reported rather than dereferenced.
                Logger.Trace("[DropboxStorageProvider:DumpURLs] " + sLabel + " is NULL");
            }
        }

        //---------------------------------------------------------------------------

        public async override Task<byte[]> GetFileThumbnail(CloudFileName oCloudFileName)
        {
            // The base-class overload always asks for the Medium thumbnail size.
            return await GetFileThumbnail(oCloudFileName, DropboxThumbnailSize.Medium)
                        .ConfigureAwait(false);
        }

        //---------------------------------------------------------------------------

        public async Task<byte[]> GetFileThumbnail( CloudFileName oCloudFileName
                                                  , DropboxThumbnailSize eThumbnailSize )
        {
            //Result
            StorageResultTypeEnum eReturn = StorageResultTypeEnum.ErrorGeneral;

            //Thumbnail
            byte[] oThumbnail = null;

            //Start the Stopwatch
            var oStopwatch = new Stopwatch();
            oStopwatch.Start();

            // The file type is checked before the login check, so an unsupported type gives
            // ErrorValidation even with invalid credentials.
            Logger.Trace(String.Format("[DropboxStorageProvider:GetFileThumbnail] oCloudFileName={0}, eThumbnailSize={1}", oCloudFileName, eThumbnailSize));

            //Validate inputs
            if (oCloudFileName != null)
            {
                //Check the file type
                var eFileType = oCloudFileName.getFiletype();
                // Only the photo and signature types listed in the switch are allowed; every other
                // type, including a default value, leaves this false.
                bool bValidFileType = false;

                switch (eFileType)
                {
                    case CloudFileName.CloudFileNameTypeEnum.Photo:
                    case CloudFileName.CloudFileNameTypeEnum.SignatureConsent:
                    case CloudFileName.CloudFileNameTypeEnum.SignaturePerformed:
                    case CloudFileName.CloudFileNameTypeEnum.SignatureComplete:
                    case CloudFileName.CloudFileNameTypeEnum.SignatureProblems:
                    case CloudFileName.CloudFileNameTypeEnum.SignatureCreditCardAuthorization:
                    case CloudFileName.CloudFileNameTypeEnum.SignatureCreditCardCapture:
                    case CloudFileName.CloudFileNameTypeEnum.SignatureCreditCardSale:
                    case CloudFileName.CloudFileNameTypeEnum.SignatureLotDischarge:
                    case CloudFileName.CloudFileNameTypeEnum.PhotoBillOfLading:
                    case CloudFileName.CloudFileNameTypeEnum.PhotoViolation:
                    case CloudFileName.CloudFileNameTypeEnum.SignatureViolationApproved:
                    case CloudFileName.CloudFileNameTypeEnum.PhotoDriver:
                    // we are no longer using thumbnails for POD VIDEO and/or AUDIO so they
                    //    should not be included here
                        bValidFileType = true;
                        // Every case above falls through to this one break, so they all share the
                        // same outcome.
                        break;
                }

                //Check valid file type
                if (bValidFileType)
                {
                    //Check Login
                    if (isLoggedIn())
                    {
                        try
                        {
                            // The thumbnail path below is getRemotePath followed directly by
                            // getFilename with no separator added and no trimming, so it is
                            // correct only when getRemotePath already ends in a separator.
                            Logger.Trace("[DropboxStorageProvider:GetFileThumbnail] oCloudFileName.getRemotePath()=" + oCloudFileName.getRemotePath());
                            Logger.Trace("[DropboxStorageProvider:GetFileThumbnail] FULL PATH FOR DROPTHUMB URL=" + oCloudFileName.getRemotePath() + oCloudFileName.getFilename());
                            // ConvertToNative turns the provider's DropboxThumbnailSize into the
                            // SDK's own size value.
                            var oResponse = await m_oClient.Files.GetThumbnailAsync(path: oCloudFileName.getRemotePath() + oCloudFileName.getFilename(),
                                                                                    size: eThumbnailSize.ConvertToNative())
                                                           .ConfigureAwait(false);

                            //Get the thumbnail
                            if (oResponse != null)
                            {
                                // The thumbnail image is buffered in memory as a byte array.
                                oThumbnail = await oResponse.GetContentAsByteArrayAsync()
                                                            .ConfigureAwait(false);
                            }

                            // The null-conditional keeps this trace from throwing when the
                            // response was null and no bytes were read.
                            Logger.Trace(string.Format("[DropboxStorageProvider:GetFileThumbnail] Thumbnail.Length={0}", oThumbnail?.Length));
                            // Marked Success once the call returns, even if the response was null
                            // and oThumbnail is still null.
                            eReturn = StorageResultTypeEnum.Success;
                        }
                        catch (ApiException<ThumbnailError> ex)
                        {
                            string x = "[DropboxStorageProvider:GetFileThumbnail] DropboxException. E=" + ex.ToString();
                            try
                            {
                                x = String.Format("[DropboxStorageProvider:GetFileThumbnail] DropboxException. Message={0}. E={1}", ex.Message, ex.ToString());
                            }
                            catch
                            {
                                x = "[DropboxStorageProvider:GetFileThumbnail] DropboxException. E=" + ex.ToString();
                            }
                            // Typed thumbnail errors, such as an unsupported file format, are
                            // logged and the method returns null.
                            Logger.Trace("[DropboxStorageProvider:GetFileThumbnail] DropboxException. E=" + ex.ToString());
                        }
                        catch (Exception e)
                        {
                            // Other failures also give a null thumbnail.
                            Logger.Trace("[DropboxStorageProvider:GetFileThumbnail] Thumbnail not found. E=" + e.ToString());
                        }
                    }

                    //Invalid credentials or session
                    else
                    {
                        Logger.Trace("[DropboxStorageProvider:GetFileThumbnail] Login error");
                        // Invalid credentials; no request was made.
                        eReturn = StorageResultTypeEnum.ErrorLogin;
                    }
                }

                //Validation error - filetype
                else
                {
                    Logger.Trace("[DropboxStorageProvider:GetFileThumbnail] Validation error - Invalid Filetype.  eFileType=" + eFileType.ToString());
                    // The file type is not on the thumbnail list; no request was made.
                    eReturn = StorageResultTypeEnum.ErrorValidation;
                }
            }

            //Validation error - no filename
            else
            {
                Logger.Trace("[DropboxStorageProvider:GetFileThumbnail] Validation error - No Filename");
                // Null file name.
                eReturn = StorageResultTypeEnum.ErrorValidation;
            }

            //Stop the stopwatch
            oStopwatch.Stop();
            // Elapsed time covers validation and the download.
            Logger.Trace("[DropboxStorageProvider:GetFileThumbnail] Elapsed=" + TimeSpan.FromMilliseconds(oStopwatch.ElapsedMilliseconds).ToString("c"));

            //Exit
            Logger.Trace("[DropboxStorageProvider:GetFileThumbnail] eReturn=" + eReturn.ToString());
            // Returns the image bytes on success and null on every failure, so callers only see
            // whether bytes came back.
            return oThumbnail;
        }

        //---------------------------------------------------------------------------

        public async override Task<List<byte[]>> ListFileThumbnails( CloudFolderName oCloudFolderName
                                                                   , bool            bRecursive)
        {
            // The base-class overload always uses the Medium size.
            return await ListFileThumbnails(oCloudFolderName, bRecursive, DropboxThumbnailSize.Medium)
                          .ConfigureAwait(false);
        }

        //---------------------------------------------------------------------------

        public async Task<List<byte[]>> ListFileThumbnails( CloudFolderName oCloudFolderName
                                                          , bool            bRecursive
                                                          , DropboxThumbnailSize eThumbnailSize )
        {
            //Result
            StorageResultTypeEnum eReturn = StorageResultTypeEnum.ErrorGeneral;

            //List of Cloud File Names
            List<byte[]> oThumbnails = new List<byte[]>();

            // Lists the folder, then fetches one thumbnail per file in turn, with each request
            // awaited before the next starts.
            Logger.Trace("[DropboxStorageProvider:ListFileThumbnails] oCloudFolderName=" + Utils.forceString(oCloudFolderName, "NULL!!"));

            //Validate inputs
            if (oCloudFolderName != null)
            {
                //Check Login
                if (isLoggedIn())
                {
                    // ListFiles swallows its own errors and returns an empty list, so a listing
                    // failure yields no thumbnails rather than an exception here.
                    try
                    {
                        //Get the list of file names
                        var oCloudFileNames = await ListFiles(oCloudFolderName, bRecursive)
                                                       .ConfigureAwait(false);

                        //Loop through the file names and get the thumbnails
                        foreach (var oCloudFileName in oCloudFileNames)
                        {
                            //Get the thumbnail
                            var oThumbnail = await GetFileThumbnail(oCloudFileName, eThumbnailSize)
                                                      .ConfigureAwait(false);
                            // Files of unsupported types and failed fetches give null and are
                            // skipped, so the returned list can be shorter than the file list and
                            // carries no file names to match entries back.
                            if (oThumbnail != null)
                            {
                                //Add to the list
                                oThumbnails.Add(oThumbnail);
                            }
                            else
                            {
                                // A skipped file is logged by name so the trace shows which
                                // thumbnails are missing.
                                Logger.Trace("[DropboxStorageProvider:ListFileThumbnails] Thumbnail not found.  oCloudFileName=" + Utils.forceString(oCloudFileName, "NULL!!"));
                            }
                        }

                        //Thumbnail successful!
                        eReturn = StorageResultTypeEnum.Success;
                    }
                    catch (Exception e)
                    {
                        // An exception in the loop keeps the thumbnails gathered so far.
                        Logger.Trace("[DropboxStorageProvider:ListFileThumbnails] Thumbnail not found. E=" + e.ToString());
                    }
                }

                //Invalid credentials or session
                else
                {
                    Logger.Trace("[DropboxStorageProvider:ListFileThumbnails] Login error");
                    // With invalid credentials the list comes back empty.
                    eReturn = StorageResultTypeEnum.ErrorLogin;
                }
            }

            //Validation error
            else
            {
                Logger.Trace("[DropboxStorageProvider:ListFileThumbnails] Validation error");
                // A null folder also gives an empty list.
                eReturn = StorageResultTypeEnum.ErrorValidation;
            }

            Logger.Trace("[DropboxStorageProvider:ListFileThumbnails] eReturn=" + eReturn.ToString());
            // The thumbnail list is returned on every path; the result code is only traced.
            return oThumbnails;
        }

        //---------------------------------------------------------------------------

        public async override Task<GetSpaceUsageResult> GetSpaceUsage()
        {
            //Get Space Usage result
            GetSpaceUsageResult oResult = new GetSpaceUsageResult();

            // The result has no status field. On any failure Used and Allocated keep whatever
            // values a new GetSpaceUsageResult holds.
            Logger.Trace("[DropboxStorageProvider:GetSpaceUsage]");

            //Check Login
            if (isLoggedIn())
            {
                // Dropbox reports space usage for the account behind the current client.
                try
                {
                    //Get account's space usage
                    SpaceUsage oSpaceUsage = await m_oClient.Users.GetSpaceUsageAsync()
                                                            .ConfigureAwait(false);

                    Logger.Trace("[DropboxStorageProvider:GetSpaceUsage] Query complete");

                    if (oSpaceUsage != null)
                    {
                        // Used is the account's used space in bytes as reported by Dropbox.
                        oResult.Used = oSpaceUsage.Used;

                        // Allocation is a union, so exactly one of the Is* checks matches per
                        // response.
                        if (oSpaceUsage.Allocation.IsIndividual)
                        {
                            // An individual account reports its own quota.
                            oResult.Allocated = oSpaceUsage.Allocation.AsIndividual.Value.Allocated;
                        }
                        else if (oSpaceUsage.Allocation.IsTeam)
                        {
                            // A team account reports the team's total allocation rather than a
                            // per-user share.
                            oResult.Allocated = oSpaceUsage.Allocation.AsTeam.Value.Allocated;
                        }
                        else if (oSpaceUsage.Allocation.IsOther)
                        {
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any failure, including a call through a client Login never created, leaves
                    // the result's default values.
                    Logger.Trace("[DropboxStorageProvider:GetSpaceUsage] File not found. E=" + e.ToString());
                }
            }

            //Invalid credentials or session
            else
            {
                // With invalid credentials no request is made and the default values are returned.
                Logger.Trace("[DropboxStorageProvider:GetSpaceUsage] Login error");
            }

            Logger.Trace("[DropboxStorageProvider:GetSpaceUsage] oResult.Used=" + oResult.Used.ToString());
            Logger.Trace("[DropboxStorageProvider:GetSpaceUsage] oResult.Allocated=" + oResult.Allocated.ToString());
            // Callers cannot tell a failed query from an account with default values except
            // through the trace.
            return oResult;
        }
    }
    //---------------------------------------------------------------------------            
}
