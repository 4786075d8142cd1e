// Stand-in for the Android platform: Android.App activities, the application and services.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }

    internal enum LifeState { Initial, Created, Started, Resumed, Paused, Stopped, Destroyed }

    public class ActionBar : Java.Lang.Object
    {
        readonly Activity owner;
        string title;
        internal ActionBar(Activity owner) { this.owner = owner; }
        public string Title { get => title ?? owner.Title; set => title = value; }
        public string Subtitle { get; set; }
        public bool IsShowing { get; private set; } = true;
        public bool DisplayHomeAsUp { get; private set; }
        public void SetTitle(int resId) => Title = owner.Resources.GetString(resId);
        public void SetSubtitle(int resId) => Subtitle = owner.Resources.GetString(resId);
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUp = showHomeAsUp;
        /// <summary>
        /// These four setters ignore their argument in this stub, whereas Android's ActionBar
        /// changes how the home button, icon and title are shown.
        /// </summary>
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayShowHomeEnabled(bool showHome) { }
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
        public void SetIcon(int resId) { }
        public void Show() => IsShowing = true;
        public void Hide() => IsShowing = false;
    }

    public class Activity : ContextThemeWrapper
    {
        internal LifeState State;
        internal Activity ResultTo;
        internal int RequestCode = -1;
        internal Result ResultCodeValue = Result.Canceled;
        internal Intent ResultDataValue;
        internal readonly List<(int Code, Result Result, Intent Data)> PendingResults = new List<(int, Result, Intent)>();
        internal readonly FrameLayout ContentRoot;
        internal Menu OptionsMenu;
        internal bool MenuInvalid = true;
        string title;
        ActionBar actionBar;
        LayoutInflater inflater;
        FragmentManager fragmentManager;

        public Activity()
        {
            ContentRoot = new FrameLayout(this) { Id = Android.Resource.Id.Content };
            var attr = Attribute;
            if (attr?.Label != null) title = ResourceTable.ResolveText(attr.Label);
            var theme = attr?.Theme ?? HostDevice.ApplicationTheme ?? "";
            if (!theme.Contains("NoActionBar")) actionBar = new ActionBar(this);
        }

        internal ActivityAttribute Attribute => (ActivityAttribute)System.Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute), false);

        public Intent Intent { get; set; }
        public virtual string Title { get => title ?? HostDevice.ApplicationLabel ?? GetType().Name; set => title = value; }
        public void SetTitle(int titleId) => Title = GetString(titleId);
        public ActionBar ActionBar => actionBar;
        public Application Application => HostDevice.Application;
        public override Context ApplicationContext => HostDevice.Application;
        public virtual LayoutInflater LayoutInflater => inflater ??= new LayoutInflater(this, null);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public FragmentManager FragmentManager => fragmentManager ??= new FragmentManager(this, null);
        public bool IsFinishing { get; internal set; }
        public bool IsDestroyed => State == LifeState.Destroyed;
        public bool IsTaskRoot => HostDevice.IsTaskRoot(this);
        /// <summary>
        /// True whenever the activity is resumed in this stub, while on Android a resumed activity
        /// can lack window focus, for example under a dialog.
        /// </summary>
        public bool HasWindowFocus => State == LifeState.Resumed;
        public View CurrentFocus { get; internal set; }
        public Activity Parent => null;
        public ComponentName CallingActivity => ResultTo == null ? null : new ComponentName(ResultTo, ResultTo.GetType());
        public Window Window { get; } = new Window();
        public Android.Content.PM.ScreenOrientation RequestedOrientation { get; set; }

        internal void DispatchLifecycle(Action<Application.IActivityLifecycleCallbacks> call) => HostDevice.Application?.Dispatch(call);

        protected virtual void OnCreate(Bundle savedInstanceState) => DispatchLifecycle(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnStart() => DispatchLifecycle(c => c.OnActivityStarted(this));
        protected virtual void OnRestart() { }
        protected virtual void OnResume() => DispatchLifecycle(c => c.OnActivityResumed(this));
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() => DispatchLifecycle(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => DispatchLifecycle(c => c.OnActivityStopped(this));
        protected virtual void OnDestroy() => DispatchLifecycle(c => c.OnActivityDestroyed(this));
        protected virtual void OnNewIntent(Intent intent) { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }
        public virtual void OnConfigurationChanged(Android.Content.Res.Configuration newConfig) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }
        /// <summary>
        /// This stub finishes at once, whereas Android's Activity first pops the fragment back
        /// stack and finishes only when nothing was popped.
        /// </summary>
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual bool OnNavigateUp() { if (ParentActivityType == null) return false; Finish(); return true; }
        public virtual void OnUserInteraction() { }
        public virtual void OnWindowFocusChanged(bool hasFocus) { }
        Type ParentActivityType => Attribute?.ParentActivity;

        public virtual void InvalidateOptionsMenu() => MenuInvalid = true;

        // Called by the host device in this order; the fragment dispatch follows FragmentActivity's.
        internal virtual void PerformCreate(Bundle b) { State = LifeState.Created; OnCreate(b); AfterCreate(); }
        internal virtual void AfterCreate() { }
        internal virtual void PerformStart() { OnStart(); State = LifeState.Started; AfterStart(); }
        internal virtual void AfterStart() { }
        internal void PerformRestart() { OnRestart(); PerformStart(); }
        internal virtual void PerformResume()
        {
            foreach (var r in PendingResults.ToList()) { PendingResults.Remove(r); OnActivityResult(r.Code, r.Result, r.Data); }
            OnResume(); State = LifeState.Resumed; OnPostResume(); AfterResume();
        }
        internal virtual void AfterResume() { }
        internal virtual void PerformPause() { BeforePause(); OnPause(); State = LifeState.Paused; }
        internal virtual void BeforePause() { }
        internal virtual void PerformStop() { BeforeStop(); OnStop(); State = LifeState.Stopped; }
        internal virtual void BeforeStop() { }
        internal virtual void PerformDestroy() { BeforeDestroy(); OnDestroy(); State = LifeState.Destroyed; }
        internal virtual void BeforeDestroy() { }
        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
        internal void PerformActivityResult(int code, Result result, Intent data) => OnActivityResult(code, result, data);
        internal void PerformRequestPermissionsResult(int code, string[] p, Permission[] g) => OnRequestPermissionsResult(code, p, g);

        public virtual void SetContentView(int layoutResID)
        {
            ContentRoot.RemoveAllViews();
            LayoutInflater.Inflate(layoutResID, ContentRoot, true);
        }

        public virtual void SetContentView(View view)
        {
            ContentRoot.RemoveAllViews();
            ContentRoot.AddView(view);
        }

        public View FindViewById(int id) => ContentRoot.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => ContentRoot.FindViewById<T>(id);

        public void RunOnUiThread(Action action) => HostDevice.RunOnUiThread(action);

        public virtual void Finish() => HostDevice.Finish(this);
        public void FinishAffinity() => HostDevice.FinishAll();
        public void FinishAndRemoveTask() => HostDevice.FinishAll();
        /// <summary>
        /// Ignores nonRoot and always reports success here, while Android returns false when
        /// nonRoot is false and the activity is not the root of its task.
        /// </summary>
        public bool MoveTaskToBack(bool nonRoot) { HostDevice.Record("task moved to back"); return true; }
        public void SetResult([GeneratedEnum] Result resultCode) { ResultCodeValue = resultCode; ResultDataValue = null; }
        public void SetResult([GeneratedEnum] Result resultCode, Intent data) { ResultCodeValue = resultCode; ResultDataValue = data; }

        public override void StartActivity(Intent intent) => HostDevice.StartActivity(this, intent, -1);
        public virtual void StartActivityForResult(Intent intent, int requestCode) => HostDevice.StartActivity(this, intent, requestCode);
        public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

        public void RequestPermissions(string[] permissions, int requestCode) => HostDevice.RequestPermissions(permissions, (p, g) => PerformRequestPermissionsResult(requestCode, p, g));
        /// <summary>
        /// Always false in this stub, whereas Android returns true after the user has denied the
        /// permission without choosing not to be asked again.
        /// </summary>
        public bool ShouldShowRequestPermissionRationale(string permission) => false;

        public override string ToString() => GetType().FullName;
    }

    public class ListActivity : Activity
    {
        public ListView ListView => FindViewById<ListView>(Android.Resource.Id.List);
        public IListAdapter ListAdapter { get => ListView?.Adapter as IListAdapter; set { if (ListView != null) ListView.Adapter = value; } }
    }

    public class Application : ContextWrapper
    {
        readonly List<IActivityLifecycleCallbacks> callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { }
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        /// <summary>The application context (Android's Application.Context): the running Application.</summary>
        public static Context Context => HostDevice.Application;

        public virtual void OnCreate() { }
        public virtual void OnTerminate() { }
        public virtual void OnLowMemory() { }
        public virtual void OnTrimMemory([GeneratedEnum] TrimMemory level) { }
        public override Context ApplicationContext => this;

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (callbacks) callbacks.Add(callback); }
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (callbacks) callbacks.Remove(callback); }

        internal void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            IActivityLifecycleCallbacks[] list;
            lock (callbacks) list = callbacks.ToArray();
            foreach (var c in list) call(c);
        }

        public interface IActivityLifecycleCallbacks : IJavaObject
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public enum TrimMemory { Complete = 80, Moderate = 60, Background = 40, UiHidden = 20, RunningCritical = 15, RunningLow = 10, RunningModerate = 5 }

    [Flags]
    public enum StartCommandFlags { Redelivery = 1, Retry = 2 }

    public enum StartCommandResult { StickyCompatibility = 0, Sticky = 1, NotSticky = 2, RedeliverIntent = 3, ContinuationMask = 15 }

    [Flags]
    public enum StopForegroundFlags { Detach = 2, Remove = 1 }

    public abstract class Service : ContextWrapper
    {
        internal int ForegroundId;
        protected Service() { }
        protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public Application Application => HostDevice.Application;
        public override Context ApplicationContext => HostDevice.Application;
        public virtual void OnCreate() { }
        public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;
        public abstract IBinder OnBind(Intent intent);
        public virtual bool OnUnbind(Intent intent) => false;
        public virtual void OnDestroy() { }
        public virtual void OnTaskRemoved(Intent rootIntent) { }
        public void StartForeground(int id, Notification notification) { ForegroundId = id; HostDevice.PostNotification(null, id, notification); HostDevice.Record("foreground service: " + GetType().Name); }
        /// <summary>
        /// The foreground service type is dropped in this stub, unlike Android, which applies it to
        /// the running service.
        /// </summary>
        public void StartForeground(int id, Notification notification, [GeneratedEnum] ForegroundService foregroundServiceType) => StartForeground(id, notification);
        public void StopForeground(bool removeNotification) { if (removeNotification) HostDevice.CancelNotification(null, ForegroundId); ForegroundId = 0; }
        public void StopForeground([GeneratedEnum] StopForegroundFlags flags) => StopForeground(flags.HasFlag(StopForegroundFlags.Remove));
        public void StopSelf() => HostDevice.StopService(this);
        /// <summary>
        /// startId is ignored here, so the service stops at once, whereas Android stops it only
        /// when startId matches the most recent start request.
        /// </summary>
        public void StopSelf(int startId) => HostDevice.StopService(this);
    }

    public class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent) { Intent = intent; }
        public Intent Intent { get; }
        /// <summary>
        /// Each call wraps the intent in a new object and ignores the request code and flags,
        /// whereas Android returns the existing matching PendingIntent and, with NoCreate, gives
        /// null when none exists.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new PendingIntent(intent);
        public static PendingIntent GetService(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new PendingIntent(intent);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, [GeneratedEnum] PendingIntentFlags flags) => new PendingIntent(intent);
        /// <summary>
        /// Hands the intent to HostDevice.StartActivity whichever factory made it, whereas Android
        /// starts a service or sends a broadcast for intents made by GetService or GetBroadcast.
        /// </summary>
        public void Send() => HostDevice.StartActivity(HostDevice.Application, Intent, -1);
    }

    [Flags]
    public enum PendingIntentFlags { OneShot = 1073741824, NoCreate = 536870912, CancelCurrent = 268435456, UpdateCurrent = 134217728, Immutable = 67108864, Mutable = 33554432 }
}
