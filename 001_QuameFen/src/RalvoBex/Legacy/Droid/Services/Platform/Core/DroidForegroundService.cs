/*
 * Base class for Android foreground services. On creation it builds an ongoing notification from
 * the subclass's channel and display settings and moves the service to the foreground with it.
 * Subclasses must assign ForegroundNotificationChannel, and should assign
 * ForegroundNotificationProperties, before OnCreate runs, because OnCreate reads both. On API 26
 * and later, building the notification first ensures the channel and its group exist through
 * PrepareChannel; older versions skip channels. Static helpers delete channels or channel groups
 * by id and report how many were removed, and subclasses supply Enqueue to accept work items.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.OS;
using AndroidX.Core.App;
using QuameFen.Shared.Common.Extensions;
using QuameFen.Shared.Core.Extensions;
using Shared.Core.Json;
using System;
using System.Collections.Generic;

namespace RalvoBex.Legacy.Droid.Services.Platform.Core
{
    public abstract class DroidForegroundService : DroidService, IDroidForegroundService
    {
        /// <summary>
        /// Subclasses decide how a work item is queued and return whether it was accepted.
        /// </summary>
        public abstract bool Enqueue(DroidServiceWorkItem droidServiceWorkItem);

        /// <summary>
        /// Channel the foreground notification is posted on. It must be non-null when OnCreate
        /// runs, and OnCreate overwrites its Importance and SoundResourceId.
        /// </summary>
        protected DroidNotificationChannel ForegroundNotificationChannel { get; set; }

        /// <summary>
        /// Title, text, icon and colour of the notification. When this is null, OnCreate falls back
        /// to icon 0, colour 0xFF0000 and empty text.
        /// </summary>
        protected DroidNotificationProperties ForegroundNotificationProperties { get; set; }

        /// <summary>
        /// Id last passed to StartForeground. It starts at 0, so the first call with id 1234 also
        /// cancels id 0 before recording 1234.
        /// </summary>
        private int LastShownNotificationId { get; set; }

        public DroidForegroundService(StartCommandResult startCommandResult)
            : base(startCommandResult)
        {
            Console.WriteLine($"[DroidForegroundService:DroidForegroundService]");
        }

        public override void OnCreate()
        {
            base.OnCreate();

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DroidForegroundService:OnCreate] Create Notification");
            // Runs after base.OnCreate, so the service reaches the foreground during creation,
            // before any OnStartCommand. The subclass must have assigned the channel and
            // properties by this point.
            CreateAndShowForegroundNotification(this, this.ForegroundNotificationChannel, this.ForegroundNotificationProperties, 1234);
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DroidForegroundService:OnCreate] Notification Created");
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            // The base call returns the StartCommandResult given to the constructor; this override
            // only adds a log line showing the channel wrapped in SafeJson.
            var startCommandResult = base.OnStartCommand(intent, flags, startId);
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DroidForegroundService:OnStartCommand]");
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[DroidForegroundService:OnStartCommand] ForegroundNotificationChannel={new SafeJson<DroidNotificationChannel> { Payload = ForegroundNotificationChannel }}");

            return startCommandResult;
        }

        /// <summary>
        /// Builds and shows the ongoing foreground notification. It changes the passed channel
        /// object itself, so the forced values stay on ForegroundNotificationChannel. It reads
        /// Importance without a null check, so the channel must be non-null.
        /// </summary>
        private void CreateAndShowForegroundNotification(Service service, DroidNotificationChannel droidNotificationChannel, DroidNotificationProperties droidNotificationProperties, int notificationId)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DroidForegroundService:CreateAndShowForegroundNotification]");

            // Any other importance is replaced with Low. PrepareChannel does not touch a channel
            // that already exists on the device, so this affects only a newly created channel.
            if (droidNotificationChannel.Importance != NotificationImportance.Low)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DroidForegroundService:CreateAndShowForegroundNotification] WARNING - Forcing importance to Low");
                droidNotificationChannel.Importance = NotificationImportance.Low;
            }

            // Setting the resource id to zero keeps PrepareChannel from attaching a custom sound
            // to a channel created on this path.
            if (droidNotificationChannel.SoundResourceId != 0)
            {
                BririDex.Shared.Core.Diagnostics.Logger.Trace("[DroidForegroundService:CreateAndShowForegroundNotification] WARNING - Forcing SoundResourceId to IdNull");
                droidNotificationChannel.SoundResourceId = 0;
            }

            var notificationBuilder = GetNotificationBuilder(service, droidNotificationChannel);

            // The null-conditionals let a missing properties object fall back to defaults: icon 0,
            // colour 0xFF0000, and empty title and text.
            notificationBuilder
                .SetOngoing(true)
                .SetSmallIcon(droidNotificationProperties?.SmallIcon ?? 0)
                .SetColor(droidNotificationProperties?.SmallIconColor ?? 0xFF0000)
                .SetContentTitle(droidNotificationProperties?.ContentTitle ?? "")
                .SetContentText(droidNotificationProperties?.ContentText ?? "");

            var notification = notificationBuilder.Build();
            service.StartForeground(notificationId, notification);

            // When the id differs from the previous call, the notification shown under the old id
            // is cancelled so only the latest one remains. Repeating the same id leaves it in
            // place.
            if (notificationId != LastShownNotificationId)
            {
                //remove previous notification
                var notificationManager = (NotificationManager)service.GetSystemService(Context.NotificationService);
                notificationManager.Cancel(LastShownNotificationId);
            }
            LastShownNotificationId = notificationId;
        }

        /// <summary>
        /// On API 26 and later, creates the channel first and binds the builder to
        /// droidNotificationChannel.Id, whatever PrepareChannel returns. Older versions get a
        /// builder without a channel.
        /// </summary>
        public static NotificationCompat.Builder GetNotificationBuilder(Context context, DroidNotificationChannel droidNotificationChannel)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[DroidForegroundService:GetNotificationBuilder]");
            NotificationCompat.Builder notificationBuilder;

            // In this sample we will continue to support versions of
            // Android below API Level 26 the older way, where the
            // alert sound is attached to the notification.
            // For API Level 26 and above, we need to attach the sound to
            // the NotificationChannel, and make sure the channel gets
            // created before attaching it to our notification.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                // Create the notification channel.
                PrepareChannel(context, droidNotificationChannel);

                notificationBuilder = new NotificationCompat.Builder(context, droidNotificationChannel.Id);
            }
            else
            {
                // If we are on the old version of Android,
                // then just create the notification normally.
                notificationBuilder = new NotificationCompat.Builder(context);
            }

            return notificationBuilder;
        }

        /// <summary>
        /// Makes sure the device has a channel matching droidNotificationChannel, creating its
        /// group first when one is set. Returns true when the channel was created or already
        /// existed, and false below API 26, for a null channel, or when no NotificationManager is
        /// available. An existing channel is left untouched, so changed importance or sound
        /// settings never reach devices that already have it.
        /// </summary>
        protected static bool PrepareChannel(Context context, DroidNotificationChannel droidNotificationChannel)
        {
            var bSuccess = false;
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[DroidForegroundService:PrepareChannel]");

            if ((Build.VERSION.SdkInt >= BuildVersionCodes.O) && (droidNotificationChannel != null))
            {
                var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                if (notificationManager != null)
                {
                    // Create the Group if present
                    if (droidNotificationChannel?.Group != null)
                    {
                        // Looking up a channel group needs API 28. On API 26 and 27 the lookup is
                        // skipped and the group is always passed to
                        // CreateNotificationChannelGroup.
                        var notificationChannelGroup = (Build.VERSION.SdkInt >= BuildVersionCodes.P) ? notificationManager.GetNotificationChannelGroup(droidNotificationChannel?.Group?.Id) : null;
                        if (notificationChannelGroup == null)
                        {
                            notificationManager.CreateNotificationChannelGroup(droidNotificationChannel.Group);
                        }
                    }

                    // A new channel is built only when none exists with this id; the else branch
                    // counts an existing one as success.
                    var notificationChannel = notificationManager.GetNotificationChannel(droidNotificationChannel?.Id);
                    if (notificationChannel == null)
                    {
                        notificationChannel = new NotificationChannel(droidNotificationChannel?.Id, droidNotificationChannel?.Name, droidNotificationChannel.Importance);
                        notificationChannel.Description = droidNotificationChannel?.Description;

                        // SoundDisabled wins: it clears the sound even when SoundResourceId is
                        // set. When neither applies, the channel keeps the platform default sound.
                        if (droidNotificationChannel.SoundDisabled)
                        {
                            notificationChannel.SetSound(null, null);
                        }
                        else if (droidNotificationChannel.SoundResourceId != 0)
                        {
                            var audioAttributes = new AudioAttributes.Builder()
                                                              .SetContentType(AudioContentType.Sonification)
                                                              .SetUsage(AudioUsageKind.Notification)
                                                              .Build();

                            // https://stackoverflow.com/questions/37789336/android-notificationchannel-set-custom-sound-uri
                            var alarmUri = Android.Net.Uri.Parse($"{ContentResolver.SchemeAndroidResource}://{context.PackageName}/{droidNotificationChannel.SoundResourceId}");

                            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[DroidForegroundService:PrepareChannel] alarmUri={alarmUri}");

                            notificationChannel.SetSound(alarmUri, audioAttributes);
                        }

                        if (droidNotificationChannel?.Group != null)
                        {
                            notificationChannel.Group = droidNotificationChannel.Group.Id;
                        }

                        notificationChannel.SetShowBadge(droidNotificationChannel.ShowBadge);

                        BririDex.Shared.Core.Diagnostics.Logger.Trace("[DroidForegroundService:PrepareChannel] Create");
                        // The app cannot change most channel settings after creation, which is why
                        // every setting is applied before this call.
                        notificationManager.CreateNotificationChannel(notificationChannel);
                        bSuccess = true;
                    }
                    else
                    {
                        // Nothing to do if exists...
                        bSuccess = true;
                    }
                }
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[DroidForegroundService:PrepareChannel] success={bSuccess}");
            return bSuccess;
        }

        /// <summary>
        /// Wrapper for a single id; it returns 0 or 1.
        /// </summary>
        protected static int DeleteChannel(Context context, string channelId)
        {
            return DeleteChannel(context, new List<string>() { channelId });
        }

        /// <summary>
        /// Deletes each listed channel that exists and returns how many were deleted. Ids that are
        /// not found, or whose lookup or deletion throws, are skipped and the loop continues. For
        /// example, with ids a and b where only a exists, the result is 1. Below API 26 nothing is
        /// attempted and the result is 0.
        /// </summary>
        protected static int DeleteChannel(Context context, List<string> channelIds)
        {
            var deletedCount = 0;

            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[DroidForegroundService:DeleteChannel] channelIds={channelIds.JoinSafe(",")}");

            if ((Build.VERSION.SdkInt >= BuildVersionCodes.O))
            {
                var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                if (notificationManager != null)
                {
                    foreach (var channelId in channelIds.OrEmptyIfNull())
                    {
                        try
                        {
                            var notificationChannel = notificationManager.GetNotificationChannel(channelId);
                            if (notificationChannel != null)
                            {
                                notificationManager.DeleteNotificationChannel(channelId);
                                deletedCount++;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[DroidForegroundService:DeleteChannel] deletedCount={deletedCount}");
            return deletedCount;
        }

        protected static int DeleteChannelGroup(Context context, string groupId)
        {
            return DeleteChannelGroup(context, new List<string>() { groupId });
        }

        /// <summary>
        /// Same pattern for channel groups: counts the groups found and deleted, swallows
        /// exceptions for each id, and returns 0 below API 26.
        /// </summary>
        protected static int DeleteChannelGroup(Context context, List<string> groupIds)
        {
            var deletedCount = 0;

            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[DroidForegroundService:DeleteChannelGroup] groupIds={groupIds.JoinSafe(",")}");

            if ((Build.VERSION.SdkInt >= BuildVersionCodes.O))
            {
                var notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
                if (notificationManager != null)
                {
                    foreach (var groupId in groupIds.OrEmptyIfNull())
                    {
                        try
                        {
                            var notificationChannelGroup = notificationManager.GetNotificationChannelGroup(groupId);
                            if (notificationChannelGroup != null)
                            {
                                notificationManager.DeleteNotificationChannelGroup(groupId);
                                deletedCount++;
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }

            BririDex.Shared.Core.Diagnostics.Logger.Trace($"[DroidForegroundService:DeleteChannelGroup] deletedCount={deletedCount}");
            return deletedCount;
        }
    }
}
