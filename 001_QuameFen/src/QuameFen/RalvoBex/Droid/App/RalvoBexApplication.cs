using System;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

using BririDex.Shared.Core.Database;
using BririDex.Shared.Core.Database.Outbox;
using BririDex.Shared.Core.Diagnostics;
using BririDex.Shared.Core.UI.Alert;
using BririDex.Shared.Droid.UI.Alert;

using RalvoBex.Legacy.Droid;
using RalvoBex.Legacy.Droid.Services.Cache;
using RalvoBex.Legacy.Droid.Services.LprAssistant;
using RalvoBex.Legacy.Droid.Services.Platform;
using RalvoBex.Legacy.Droid.Services.PowerManagementService;
using RalvoBex.Legacy.Droid.Services.UITypes;
using RalvoBex.Legacy.Droid.Services.ViolationAdd;

using QuameFen.RalvoBex.Droid.UI.Alert;
using QuameFen.Shared.Core.Database;
using QuameFen.Shared.Core.Database.Common.AppAlerts;
using QuameFen.Shared.Core.Database.Common.AppEvents;
using QuameFen.Shared.Core.Database.RalvoBex.AssignedSpaces;
using QuameFen.Shared.Core.Database.RalvoBex.Patrols;
using QuameFen.Shared.Core.Database.RalvoBex.Properties;
using QuameFen.Shared.Core.Database.RalvoBex.Violations;
using QuameFen.Shared.Core.Database.VehicleMakesModels;
using QuameFen.Shared.Core.FileSystem;
using QuameFen.Shared.Core.Models.Dropbox;
using QuameFen.Shared.Core.Models.Geolocation;
using QuameFen.Shared.Core.Models.Outbox;
using QuameFen.Shared.Core.Models.Push;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols.OutboxMessages;
using QuameFen.Shared.Core.Models.RalvoBex.LprAssistant;
using QuameFen.Shared.Core.Models.RalvoBex.LprAssistant.OutboxMessages;
using QuameFen.Shared.Core.Models.RalvoBex.Patrols;
using QuameFen.Shared.Core.Models.RalvoBex.Violations;
using QuameFen.Shared.Core.Models.RalvoBex.Violations.OutboxMessages;
using QuameFen.Shared.Core.UI.Alert;

using QuameFen.Shared.Droid.App;
using QuameFen.Shared.Droid.FileSystem;
using QuameFen.Shared.Droid.Integration.Camera;

using Shared.Legacy.Merged.Droid.Services.PermissionManager;
using Shared.Legacy.Merged.Droid.Services.UITypes;

using TinyIoC;

namespace QuameFen.RalvoBex.Droid.App;

/// <summary>
/// LargeHeap raises the heap limit for the whole process.
/// </summary>
[Application(Theme="@style/CustomTheme", LargeHeap = true)]
public class RalvoBexApplication : RangerApplication, Application.IActivityLifecycleCallbacks
{
    private const string APP_CENTER_APP_ID = "00000000-0000-0000-0000-000000000000";

    public RalvoBexApplication(IntPtr handle, JniHandleOwnership ownerShip)
        : base(handle, ownerShip)
    {
        Console.WriteLine("[RalvoBexApplication:RalvoBexApplication]");
    }

    /// <summary> Function to do actions when the application is created </summary>
    public override void OnCreate()
    {
        base.OnCreate();
        Logger.Trace("[RalvoBexApplication:OnCreate] AppConstants.APP_CENTER_APP_ID=" + APP_CENTER_APP_ID);
        // Started first so that failures in the registrations below can be reported.
        Microsoft.AppCenter.AppCenter.Start(APP_CENTER_APP_ID, typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));

        // create managed services and register them in the container
        // FileSystem
        TinyIoCContainer.Current.Register<ILocalFileSystem, AndroidLocalFileSystem>().AsMultiInstance();

        // Platform services
        TinyIoCContainer.Current.Register<AndroidCamera>().AsSingleton();

        // Push projects
        TinyIoCContainer.Current.Register<GeolocationBackgroundModel>(new GeolocationBackgroundModel());
        TinyIoCContainer.Current.Register<BririDex.Shared.Core.Geolocation.IGeolocationManager>(TinyIoCContainer.Current.Resolve<GeolocationBackgroundModel>());
        // Register(instance) hands the container a ready object, so every resolve returns that
        // same instance.
        TinyIoCContainer.Current.Register<PushBackgroundModel>(new PushBackgroundModel());
        TinyIoCContainer.Current.Register<DropboxBackgroundModel>(new DropboxBackgroundModel("dropthumb://"));
        TinyIoCContainer.Current.Register<PatrolBackgroundModel>(new PatrolBackgroundModel());

        // Each outbox sender is registered under the full type name of its message, so that name
        // selects PatrolModel, ViolationModel or LprAssistantModel for a message. A second
        // registration under the same name replaces the first.
        TinyIoCContainer.Current.Register<IOutboxSender, PatrolModel>(typeof(PatrolAssignedOutboxMessage).FullName);
        TinyIoCContainer.Current.Register<IOutboxSender, PatrolModel>(typeof(PatrolUpdatedOutboxMessage).FullName);
        TinyIoCContainer.Current.Register<IOutboxSender, PatrolModel>(typeof(PatrolUnassignedOutboxMessage).FullName);
        TinyIoCContainer.Current.Register<IOutboxSender, PatrolModel>(typeof(PatrolStatusUpdateOutboxMessage).FullName);
        TinyIoCContainer.Current.Register<IOutboxSender, PatrolModel>(typeof(PatrolAssignmentRequestOutboxMessage).FullName);
        TinyIoCContainer.Current.Register<IOutboxSender, PatrolModel>(typeof(PatrolAutoAssignmentRequestOutboxMessage).FullName);

        TinyIoCContainer.Current.Register<IOutboxSender, ViolationModel>(typeof(ViolationStatusUpdateOutboxMessage).FullName);
        TinyIoCContainer.Current.Register<IOutboxSender, ViolationModel>(typeof(ViolationCreatedOutboxMessage).FullName);
        TinyIoCContainer.Current.Register<IOutboxSender, ViolationModel>(typeof(ViolationUpdatedOutboxMessage).FullName);
        TinyIoCContainer.Current.Register<IOutboxSender, ViolationModel>(typeof(ViolationSaveDocumentReferenceOutboxMessage).FullName);
        TinyIoCContainer.Current.Register<IOutboxSender, ViolationModel>(typeof(ViolationTowJobStatusUpdateOutboxMessage).FullName);
        TinyIoCContainer.Current.Register<IOutboxSender, ViolationModel>(typeof(ViolationDetailUpdateOutboxMessage).FullName);
        TinyIoCContainer.Current.Register<IOutboxSender, ViolationModel>(typeof(ViolationValidateOutboxMessage).FullName);

        TinyIoCContainer.Current.Register<IOutboxSender, LprAssistantModel>(typeof(SaveSupplementalDataOutboxMessage).FullName);

        TinyIoCContainer.Current.Register<OutboxBackgroundModel>(new OutboxBackgroundModel());

        // Outbox DatabaseManager
        TinyIoCContainer.Current.Register(new DatabaseManager("RalvoBex"));

        // Singletons: one data model per type for the life of the process.
        TinyIoCContainer.Current.Register<ConfigurationDataModel>().AsSingleton();
        TinyIoCContainer.Current.Register<VehicleMakeModelDataModel>().AsSingleton();

        TinyIoCContainer.Current.Register<PropertyDataModel>().AsSingleton();
        TinyIoCContainer.Current.Register<ViolationDataModel>().AsSingleton();
        TinyIoCContainer.Current.Register<PatrolDataModel>().AsSingleton();
        TinyIoCContainer.Current.Register<AppEventDataModel>().AsSingleton();
        TinyIoCContainer.Current.Register<AppAlertDataModel>().AsSingleton();
        TinyIoCContainer.Current.Register<AssignedSpaceDataModel>().AsSingleton();

        // The vehicle makes and models ship with the app (values/vehicle_makes_models.xml, "Make|Model" each)
        // and fill their table when it is empty, off the UI thread.
        Task.Run(async () =>
        {
            var oVehicleMakeModelDataModel = TinyIoCContainer.Current.Resolve<VehicleMakeModelDataModel>();
            if ((await oVehicleMakeModelDataModel.QueryMakes()).Count == 0)
            {
                var oItems = Resources.GetStringArray(Resource.Array.vehicle_makes_models).ToList();
                await oVehicleMakeModelDataModel.Populate(oItems, s => new VehicleMakeModel { Make = s.Split('|')[0], Model = s.Split('|')[1] });
            }
        });

        // Services
        TinyIoCContainer.Current.Register<ICacheService, CacheService>();
        // Interface-to-class registrations with no lifetime given use the TinyIoC default, a
        // singleton.
        TinyIoCContainer.Current.Register<ILprAssistantService, LprAssistantService>();
        TinyIoCContainer.Current.Register<IViolationAddService, ViolationAddService>();
        TinyIoCContainer.Current.Register<IPowerManagementService, PowerManagementService>();
        TinyIoCContainer.Current.Register<IPermissionManagerService, PermissionManagerService>();
        TinyIoCContainer.Current.Register<IUITypeService, UITypeService>();

        // Must come after the ILocalFileSystem registration, which it resolves to build the log
        // path.
        SaveApplicationLogs();

        // start the Foreground Service (detached so not dependent on the app unless the OS itself is terminating the app)
        Task.Run(async () =>
        {
            Console.WriteLine("[RalvoBexApplication:OnCreate] Start foreground service.  Delay...");
            // Runs off the UI thread and half a second after OnCreate, so starting the service
            // does not hold up application startup.
            await Task.Delay(TimeSpan.FromMilliseconds(500));
            Console.WriteLine("[RalvoBexApplication:OnCreate] ...delay complete.");

            Context context = ApplicationContext;
            Intent foregroundServiceIntent = new Intent(context, typeof(RalvoBexForegroundService));
            // From API 26, a service started from the background must use StartForegroundService
            // and must then call StartForeground within a few seconds, or the system stops it.
            // Older versions use StartService.
            if ((int)Build.VERSION.SdkInt >= 26)
            {
                ApplicationContext?.StartForegroundService(foregroundServiceIntent);
            }
            else
            {
                ApplicationContext?.StartService(foregroundServiceIntent);
            }
        });
    }

    protected override void RegisterAlerts()
    {
        Logger.Trace("[RalvoBexApplication:RegisterAlerts]");
        // AsMultiInstance gives each resolve a new audible alert task. The alert manager is one
        // instance bound to this application.
        TinyIoCContainer.Current.Register<IAudibleAlertTask, AndroidAudibleAlertTask>().AsMultiInstance();
        TinyIoCContainer.Current.Register<IAlertManager<RangerAlertType>>(new RalvoBexAlertManager(this));
    }

    protected override int GetPreferencesXmlResourceId()
    {
        return Resource.Xml.Preferences;
    }

    /// <summary>
    /// Called once from OnCreate.
    /// </summary>
    public Java.Lang.Process SaveApplicationLogs()
    {
        // Plain concatenation, so LogFolderName must end with a path separator: "/logs/" gives
        // "/logs/PwLogFile.txt".
        var sFilename = TinyIoCContainer.Current.Resolve<ILocalFileSystem>().LogFolderName + "PwLogFile.txt";
        Logger.Trace("[RalvoBexApplication:SaveApplicationLogs:2] sFilename=" + sFilename);

        return SaveApplicationLogs(sFilename);
    }


    /// <summary>
    ///  Create a logcat process that writes to a log file.  
    /// </summary>
    /// <param name="sFilename">Path of the log file to write</param>
    /// <param name="iNumFiles">Number of unique log file they will be created, default = 10</param>
    /// <param name="iFileSize">The size of each log file created, default = 2000</param>
    ///
    // This will leverage logcat's built in log rotation functionality. This log file rotation
    // feature is available only on Android 3.0 (Honeycomb) and higher.
    public Java.Lang.Process SaveApplicationLogs(string sFilename, int iNumFiles=10, int iFileSize=2000)
    {
        //Create private process, that allows execution of shell code. Should be immediately run.
        Java.Lang.Process proc = null;

        // With the defaults, logcat keeps up to 10 rotated files of 2000 KB each, about 20 MB
        // besides the file being written.
        string[] cmd = { "logcat", "-n", iNumFiles.ToString(), "-r", iFileSize.ToString(), "-f", sFilename };

        // Explanation of relevant parameters (
        // logcat
        // -c      clears the buffer.
        // -n      Sets the maximum number of rotated logs to <count>. The default value is 4.
        //         Requires the -r option.
        // -r      Rotates the log file every <kbytes> of output. The default value is 16.
        //         Requires the -f option
        // -f      Writes log message output to <filename>. The default is stout.
        try
        {
            // Clearing the buffer keeps lines from before this launch out of the new file.
            Java.Lang.Runtime.GetRuntime().Exec("logcat -c");
            // Each call starts another logcat process that keeps running, and nothing here stops
            // an earlier one. If either Exec throws, null is returned.
            proc = Java.Lang.Runtime.GetRuntime().Exec(cmd);
        }
        catch (Exception e)
        {
            Logger.Trace("[RalvoBexApplication:SaveApplicationLogs] EXCEPTION E=" + e);
            proc = null;
        }

        Logger.Trace("[RalvoBexApplication:SaveApplicationLogs] sFilename=" + sFilename);
        Logger.Trace("[RalvoBexApplication:SaveApplicationLogs] process=" + (proc?.ToString() ?? "NULL"));

        return proc;
    }

}
