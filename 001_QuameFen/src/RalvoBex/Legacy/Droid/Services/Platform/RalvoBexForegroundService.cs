/*
 * Concrete foreground service, not exported, declared with the location foreground service type.
 * It sets up a low-importance channel without a badge in a Service group and fills in the
 * notification text and icon. It then lets the base class show the foreground notification, starts
 * a ForegroundWorkQueue and requests GPS updates. Each start command registers the instance in
 * TinyIoC as IDroidForegroundService so other code can call Enqueue, whose items run one at a time
 * on the queue's background task.
 */
using Android.App;
using Android.Content;
using Android.Media;
using AndroidX.Core.Content;
using RalvoBex.Legacy.Droid.Services.Platform.Core;
using RalvoBex.Legacy.Droid.Services.Platform.Threading;
using System;
using System.Threading.Tasks;
using TinyIoC;

namespace RalvoBex.Legacy.Droid.Services.Platform
{
    [global::Android.App.ServiceAttribute(Exported = false,
                                          ForegroundServiceType = Android.Content.PM.ForegroundService.Location,
                                          Label = "@string/foreground_service_name")]
    public class RalvoBexForegroundService : DroidForegroundService
    {
        private const string CHANNEL_GROUP_NAME = "Service";
        private const string CHANNEL_GROUP_ID = "FenriTia.ServiceGroup";
        private const string FOREGROUND_SERVICE_CHANNEL_ID = "FenriTia.ForegroundService";

        /// <summary>
        /// Created and started in OnCreate; Enqueue relies on it being set.
        /// </summary>
        private IThreadedWorkQueue<DroidServiceWorkItem> ForegroundWorkQueue { get; set; }
        private NotificationChannelGroup NotificationChannelGroup { get; }

        public RalvoBexForegroundService()
            : base(StartCommandResult.Sticky)
        {
            Console.WriteLine("[RalvoBexForegroundService:RalvoBexForegroundService]");
            this.NotificationChannelGroup = new NotificationChannelGroup(CHANNEL_GROUP_ID, CHANNEL_GROUP_NAME);

            // The channel is already Low with sound id 0, so the base class's forced values change
            // nothing. Its Name reuses the group name.
            this.ForegroundNotificationChannel = new DroidNotificationChannel()
            {
                Group = this.NotificationChannelGroup,
                Id = FOREGROUND_SERVICE_CHANNEL_ID,
                Name = CHANNEL_GROUP_NAME,
                Description = "Service Channel",
                SoundResourceId = 0,
                Importance = NotificationImportance.Low,
                ShowBadge = false,
            };
        }

        public override void OnCreate()
        {
            // Must be assigned before base.OnCreate, which builds the notification from it. If set
            // afterwards, the notification would use icon 0, colour 0xFF0000 and empty text.
            this.ForegroundNotificationProperties = new DroidNotificationProperties
            {
                ContentTitle = Resources.GetString(Resource.String.ralvobex_title_prompt),
                ContentText = Resources.GetString(Resource.String.ralvobex_body_prompt),
                SmallIcon = Resource.Drawable.icon,
                SmallIconColor = ContextCompat.GetColor(this, Resource.Color.primary_dark),
            };

            base.OnCreate();

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[RalvoBexForegroundService:OnCreate]");

            this.ForegroundWorkQueue = new ForegroundWorkQueue();
            this.ForegroundWorkQueue.Start();

            // The location type keeps fixes coming while the app is in the background; each goes
            // to the GeolocationBackgroundModel.
            var locationManager = (Android.Locations.LocationManager)GetSystemService(LocationService);
            // A minimum time of 0 and a minimum distance of 0 request every fix the GPS provider
            // delivers.
            locationManager.RequestLocationUpdates(Android.Locations.LocationManager.GpsProvider, 0, 0, new ForegroundLocationListener());
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            var startCommandResult = base.OnStartCommand(intent, flags, startId);
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[RalvoBexForegroundService:OnStartCommand] startCommandResult={startCommandResult}");

            // Register the singleton
            TinyIoCContainer.Current.Register<IDroidForegroundService>(this);
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[RalvoBexForegroundService:OnStartCommand] Registered singleton");

            return startCommandResult;
        }

        public override bool Enqueue(DroidServiceWorkItem droidServiceWorkItem)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[RalvoBexForegroundService:Enqueue] droidServiceWorkItem={droidServiceWorkItem}");
            // Returns false when the queue is not running. Otherwise the item is queued and the
            // worker wakes at once instead of waiting out its delay.
            var queued = this.ForegroundWorkQueue.Tickle(droidServiceWorkItem);
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[RalvoBexForegroundService:Enqueue] queued={queued}");

            return queued;
        }
    }

    public class ForegroundWorkQueue : ThreadedWorkQueueBase<DroidServiceWorkItem>
    {
        public ForegroundWorkQueue()
            : base(nameof(ForegroundWorkQueue))
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[ForegroundWorkQueue:ForegroundWorkQueue]");
        }

        /// <summary>
        /// Awaits each item's delegate, so items run strictly one after another in queue order.
        /// Null items are skipped, such as the default entries the base queue adds at start and
        /// after each idle delay. Always returns true. An exception from a delegate escapes to the
        /// base loop, which logs it and leaves the remaining items for the next wake-up or delay
        /// expiry.
        /// </summary>
        public override async Task<bool> PerformTask(DroidServiceWorkItem oParameter, bool bQueueEmpty)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ForegroundWorkQueue:PerformTask] oParameter={oParameter}, bQueueEmpty={bQueueEmpty}");

            if (oParameter?.FuncAsync != null)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace($"[ForegroundWorkQueue:PerformTask] Invoke");
                await oParameter.FuncAsync.Invoke();
            }

            return true;
        }
    }
}
