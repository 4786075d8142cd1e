/*
 * Base Android Service that stores the StartCommandResult given at construction, Sticky by
 * default. It returns that value from every OnStartCommand, whatever the intent, flags or start
 * id.
 */
using Android.App;
using Android.Content;
using System;

namespace RalvoBex.Legacy.Droid.Services.Platform.Core
{
    public abstract class DroidService : Service
    {
        protected StartCommandResult StartCommandResult { get; }

        public DroidService(StartCommandResult startCommandResult = StartCommandResult.Sticky)
        {
            Console.WriteLine($"[DroidService:DroidService] startCommandResult={startCommandResult}");
            this.StartCommandResult = startCommandResult;
        }

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            base.OnStartCommand(intent, flags, startId);

            BririDex.Shared.Core.Diagnostics.Logger.Trace("[ForegroundService:OnStartCommand] StartCommandResult={startCommandResult}");
            // With Sticky, Android recreates the service after killing it and calls OnStartCommand
            // again with a null intent; this method passes the intent only to the base call.
            return this.StartCommandResult;
        }

        public override Android.OS.IBinder OnBind(Intent intent)
        {
            BririDex.Shared.Core.Diagnostics.Logger.Trace("[ForegroundService:OnBind]");
            throw new NotImplementedException();
        }
    }
}
