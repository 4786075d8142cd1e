/*
 * Stands in for the device that the violation jobs run on: the same object serves as the local
 * file system and as the alert manager, and its constructor registers it in the TinyIoC container,
 * so any service resolved afterwards gets it. Each instance has its own temporary folder and
 * points the DROPBOX_STANDIN_ROOT variable at a subfolder of it. Dispose puts the earlier value
 * back and deletes the folder. The uploader and the outbox sender registrations are shared by the
 * whole process and are made only when Uploader is first read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.UI.Alert;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.FileSystem;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.Models.RalvoBex.LprAssistant;
using QuameFen.Shared.Core.Models.RalvoBex.LprAssistant.OutboxMessages;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Violations.OutboxMessages;
using QuameFen.Shared.Core.UI.Alert;
using TinyIoC;

namespace QuameFen.Tests.Violations
{
    /// <summary>
    /// What the violation jobs need besides the database and back end of tests/Models: the
    /// violation and LPR assistant senders and the Dropbox uploader as RalvoBexApplication
    /// registers them, device folders and a Dropbox account folder of their own, and the alerts
    /// the driver is shown.
    /// </summary>
    public sealed class ViolationsDevice : IDisposable, ILocalFileSystem, IAlertManager<RangerAlertType>
    {
        // One uploader for the process, as in the app.
        private static readonly Lazy<DropboxBackgroundModel> SharedUploader = new Lazy<DropboxBackgroundModel>(() =>
        {
            var uploader = new DropboxBackgroundModel("dropthumb://") { RetryInterval = TimeSpan.FromMinutes(10), IdleInterval = TimeSpan.FromMinutes(10) };
            // Because a Lazy runs its factory once, this registration and the sender registrations
            // below happen once per process, on the first read of Uploader.
            TinyIoCContainer.Current.Register<DropboxBackgroundModel>(uploader);
            foreach (var type in new[] { typeof(ViolationStatusUpdateOutboxMessage), typeof(ViolationCreatedOutboxMessage), typeof(ViolationUpdatedOutboxMessage),
                typeof(ViolationSaveDocumentReferenceOutboxMessage), typeof(ViolationTowJobStatusUpdateOutboxMessage), typeof(ViolationDetailUpdateOutboxMessage),
                typeof(ViolationValidateOutboxMessage) })
            {
                // Each message type's full name becomes a named registration of ViolationModel as
                // IOutboxSender, so a lookup by that type name finds the violation model; there
                // are seven such types.
                TinyIoCContainer.Current.Register<IOutboxSender, ViolationModel>(type.FullName);
            }
            // Supplemental data messages are the one case here that is sent through the LPR
            // assistant model instead.
            TinyIoCContainer.Current.Register<IOutboxSender, LprAssistantModel>(typeof(SaveSupplementalDataOutboxMessage).FullName);
            return uploader;
        });

        /// <summary>
        /// A new GUID in "N" form (32 hex digits, no hyphens) gives every device its own folder, so
        /// two devices never share files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "violations-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This is read during field initialisation, before the constructor overwrites the
        /// variable, so Dispose can put back whatever was there, even null.
        /// </summary>
        private readonly string previousDropboxRoot = Environment.GetEnvironmentVariable("DROPBOX_STANDIN_ROOT");

        public ViolationsDevice()
        {
            // CreateDirectory also creates the device folder above it; the download, log, LPR and
            // Dropbox folders are not created here.
            Directory.CreateDirectory(UploadFolderName);
            Environment.SetEnvironmentVariable("DROPBOX_STANDIN_ROOT", Path.Combine(folder, "dropbox"));
            // A later device's registration replaces this one, so the most recently constructed
            // device is the one the services see.
            TinyIoCContainer.Current.Register<ILocalFileSystem>(this);
            TinyIoCContainer.Current.Register<IAlertManager<RangerAlertType>>(this);
        }

        /// <summary>
        /// Every device returns the same uploader object.
        /// </summary>
        public DropboxBackgroundModel Uploader => SharedUploader.Value;

        /// <summary>
        /// Only alert titles are kept; Notify adds to the list under a lock on the list itself, and
        /// readers should take the same lock while jobs may still be raising alerts.
        /// </summary>
        public List<string> Alerts { get; } = new List<string>();

        public string UploadFolderName => Path.Combine(folder, "upload");
        public string DownloadFolderName => Path.Combine(folder, "download");
        public string LogFolderName => Path.Combine(folder, "log");
        public string LprAssistantFolderName => Path.Combine(folder, "lpr");

        /// <summary>
        /// A picture as the picture screens leave it for the uploader.
        /// </summary>
        public string SavePicture(string violationKey, string name)
        {
            // The violation key becomes a subfolder, e.g. key "K1" and name "front.jpg" give
            // upload/K1/front.jpg.
            string path = Path.Combine(UploadFolderName, violationKey, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // Every picture gets the same fixed twelve bytes, whatever its name.
            File.WriteAllBytes(path, new byte[] { 0xFF, 0xD8, 0xFF, 0xE0, 0x00, 0x10, 0x4A, 0x46, 0x49, 0x46, 0xFF, 0xD9 });
            return path;
        }

        public static async Task<Violation> Stored(string license)
        {
            // Lot 2001 is the companyLotID that the service tests also save violations under.
            var violations = await TinyIoCContainer.Current.Resolve<ViolationDataModel>().QueryViolationsByLot(2001);
            // Gives null when no violation has this license, and throws when more than one does.
            return violations.SingleOrDefault(v => v.License == license);
        }

        public bool Refresh() => true;

        /// <summary>
        /// Forwards with bAudible set to false.
        /// </summary>
        public bool Notify(string sTitle, string sMessage, RangerAlertType eNavigation, AlertPriority ePriority) => Notify(sTitle, sMessage, eNavigation, ePriority, false);

        public bool Notify(string sTitle, string sMessage, RangerAlertType eNavigation, AlertPriority ePriority, bool bAudible)
        {
            // The message, navigation, priority and audible flag are ignored, and the alert is
            // always reported as shown.
            lock (Alerts) Alerts.Add(sTitle);
            return true;
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("DROPBOX_STANDIN_ROOT", previousDropboxRoot);
            // The delete is recursive, so the Dropbox account folder under the device folder goes
            // as well.
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
        }
    }
}
