// Stand-in for the Android platform: the device itself (system server, activity manager, window manager), driven by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.Runtime
{
    /// <summary>The one device the stand-in runs: its folder, main looper, the running application, the activity back
    /// stack, services, and what is on screen (dialogs, toasts, notifications, popup menus). The host drives it.</summary>
    public static class HostDevice
    {
        static readonly List<Activity> stack = new List<Activity>();
        static readonly Dictionary<Type, Service> services = new Dictionary<Type, Service>();
        static readonly List<Dialog> dialogs = new List<Dialog>();
        static readonly List<string> toasts = new List<string>();
        static readonly List<string> events = new List<string>();
        static readonly HashSet<string> granted = new HashSet<string>();
        static readonly List<PowerManager.WakeLock> wakeLocks = new List<PowerManager.WakeLock>();
        internal static readonly SortedDictionary<string, (string Tag, int Id, Notification Notification)> NotificationsShown = new SortedDictionary<string, (string, int, Notification)>();
        internal static readonly Dictionary<string, NotificationChannel> Channels = new Dictionary<string, NotificationChannel>();
        internal static readonly Dictionary<string, NotificationChannelGroup> ChannelGroups = new Dictionary<string, NotificationChannelGroup>();
        static int startId;
        static readonly Dictionary<string, Java.Lang.Object> systemServices = new Dictionary<string, Java.Lang.Object>();

        public static string Home { get; private set; } = Path.GetFullPath(System.Environment.GetEnvironmentVariable("ANDROID_HOST_HOME") ?? "device");
        public static string PackageName { get; set; } = "com.example.app";
        public static Application Application { get; private set; }
        internal static string ApplicationTheme;
        internal static string ApplicationLabel;
        public static Looper MainLooper { get; private set; }
        public static Type LauncherActivity { get; set; }
        /// <summary>Uncaught exceptions on the main thread (an app crash on a phone).</summary>
        public static List<System.Exception> Crashes { get; } = new List<System.Exception>();
        public static Android.Widget.PopupMenu OpenPopupMenu { get; internal set; }

        /// <summary>Prepares the device: its folder (created), a fresh main looper thread and empty screen state.</summary>
        public static void Boot(string home, string packageName)
        {
            Shutdown();
            Home = Path.GetFullPath(home ?? System.Environment.GetEnvironmentVariable("ANDROID_HOST_HOME") ?? "device");
            Directory.CreateDirectory(Home);
            if (packageName != null) PackageName = packageName;
            SharedPreferences.ResetAll();
            lock (granted)
            {
                granted.Clear();
                var file = Path.Combine(Home, "permissions.txt");
                if (File.Exists(file)) foreach (var p in File.ReadAllLines(file)) if (p.Length > 0) granted.Add(p);
            }
            MainLooper = Looper.StartThread("main", true);
        }

        public static void Shutdown()
        {
            MainLooper?.Quit();
            MainLooper = null;
            Application = null;
            lock (stack) stack.Clear();
            services.Clear(); dialogs.Clear(); toasts.Clear(); events.Clear(); wakeLocks.Clear(); Crashes.Clear(); systemServices.Clear();
            lock (NotificationsShown) NotificationsShown.Clear();
            Channels.Clear(); ChannelGroups.Clear();
            OpenPopupMenu = null;
            Android.Locations.LocationManager.Reset();
        }

        public static bool IsMainThread => MainLooper != null && MainLooper.IsCurrentThread;
        public static void Post(Action action) => (MainLooper ?? throw new InvalidOperationException("The device is not booted")).Post(action);
        internal static void RunOnMain(Action action) => Post(action);
        internal static void RunOnUiThread(Action action) { if (IsMainThread) action(); else Post(action); }
        public static void ReportCrash(System.Exception e)
        {
            lock (Crashes) Crashes.Add(e);
            Record("CRASH " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine("[AndroidHost] uncaught exception on the main thread: " + e);
        }

        /// <summary>Things the device did that have no screen of their own (exec, broadcasts, external intents).</summary>
        public static void Record(string text) { lock (events) events.Add(text); }
        public static List<string> TakeEvents() { lock (events) { var l = events.ToList(); events.Clear(); return l; } }
        public static List<string> TakeToasts() { lock (toasts) { var l = toasts.ToList(); toasts.Clear(); return l; } }
        internal static void ShowToast(string text) { lock (toasts) toasts.Add(text); }

        // ---- application -------------------------------------------------------------------------------------

        /// <summary>Creates the [Application] class and calls OnCreate on the main thread (Android's bindApplication).</summary>
        public static Application CreateApplication(Type applicationType)
        {
            var attr = (ApplicationAttribute)System.Attribute.GetCustomAttribute(applicationType, typeof(ApplicationAttribute), false);
            ApplicationTheme = attr?.Theme;
            return MainLooper.Invoke(() =>
            {
                ApplicationLabel = attr?.Label == null ? null : ResourceTable.ResolveText(attr.Label);
                var ctor = applicationType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
                Application = ctor != null ? (Application)ctor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }) : (Application)Activator.CreateInstance(applicationType, true);
                Application.OnCreate();
                return Application;
            });
        }

        /// <summary>Uses a plain Application when the app has none of its own.</summary>
        public static void UseDefaultApplication() => MainLooper.Invoke(() => { Application = new Application(); });

        public static Intent LauncherIntent() => LauncherActivity == null ? null : new Intent(Application, LauncherActivity).SetAction(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).AddFlags(ActivityFlags.NewTask);

        internal static Java.Lang.Object GetSystemService(string name)
        {
            lock (systemServices)
            {
                if (systemServices.TryGetValue(name, out var s)) return s;
                // Only these five names make a service here, and any other name, such as
                // Context.ConnectivityService, gives null, while Android returns that service's
                // manager.
                s = name switch
                {
                    Context.NotificationService => new NotificationManager(),
                    Context.PowerService => new PowerManager(),
                    Context.LocationService => new Android.Locations.LocationManager(),
                    Context.InputMethodService => new Android.Views.InputMethods.InputMethodManager(),
                    Context.AudioService => new Android.Media.AudioManager(),
                    _ => null,
                };
                if (s != null) systemServices[name] = s;
                return s;
            }
        }

        // ---- activities ----------------------------------------------------------------------------------------

        public static IReadOnlyList<Activity> Activities { get { lock (stack) return stack.ToList(); } }
        public static Activity TopActivity { get { lock (stack) return stack.LastOrDefault(a => !a.IsFinishing) ?? stack.LastOrDefault(); } }
        internal static bool IsTaskRoot(Activity a) { lock (stack) return stack.FirstOrDefault(x => !x.IsFinishing) == a; }

        internal static void StartActivity(Context from, Intent intent, int requestCode)
        {
            var copy = new Intent(intent);
            Post(() => DoStart(from, copy, requestCode));
        }

        static void DoStart(Context from, Intent intent, int requestCode)
        {
            var caller = from as Activity;
            var type = intent.ComponentType;
            if (type == null)
            {
                // Android resolves an implicit intent against the installed apps and throws
                // ActivityNotFoundException when none matches. Here only image capture is handled.
                // Every other implicit intent is recorded and, for a caller that asked for a
                // result, answered at once with Canceled and no data.
                if (intent.Action == Android.Provider.MediaStore.ActionImageCapture) { TakePicture(caller, intent, requestCode); return; }
                Record("external intent: " + intent);
                if (caller != null && requestCode >= 0) caller.PendingResults.Add((requestCode, Result.Canceled, null));
                Reconcile();
                return;
            }
            // Any Activity subclass starts whether or not it carries [Activity], while Android
            // throws ActivityNotFoundException for an activity the manifest does not declare.
            if (!typeof(Activity).IsAssignableFrom(type)) throw new ActivityNotFoundException("Unable to find explicit activity class " + type.FullName);
            var attr = (ActivityAttribute)System.Attribute.GetCustomAttribute(type, typeof(ActivityAttribute), false);
            var flags = intent.Flags;
            var mode = attr?.LaunchMode ?? LaunchMode.Multiple;
            List<Activity> toClear = new List<Activity>();
            lock (stack)
            {
                if (flags.HasFlag(ActivityFlags.ClearTask) && flags.HasFlag(ActivityFlags.NewTask))
                    toClear.AddRange(stack);
                else
                {
                    var existing = stack.LastOrDefault(a => a.GetType() == type && !a.IsFinishing);
                    var top = stack.LastOrDefault(a => !a.IsFinishing);
                    bool singleTop = flags.HasFlag(ActivityFlags.SingleTop) || mode != LaunchMode.Multiple;
                    if (existing != null && (flags.HasFlag(ActivityFlags.ClearTop) || mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance))
                    {
                        toClear.AddRange(stack.Skip(stack.IndexOf(existing) + 1));
                        if (!singleTop) toClear.Add(existing);
                        else
                        {
                            foreach (var a in toClear) FinishNow(a, false);
                            existing.Intent = intent;
                            if (existing.State == LifeState.Resumed) existing.PerformPause();
                            existing.PerformNewIntent(intent);
                            Reconcile();
                            return;
                        }
                    }
                    else if (existing != null && existing == top && singleTop)
                    {
                        existing.PerformPause();
                        existing.PerformNewIntent(intent);
                        Reconcile();
                        return;
                    }
                    else if (existing != null && existing == top && flags.HasFlag(ActivityFlags.ReorderToFront))
                    {
                        return;
                    }
                }
            }
            var prev = TopActivity;
            if (prev != null && prev.State == LifeState.Resumed) prev.PerformPause();
            foreach (var a in toClear) a.IsFinishing = true;
            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            if (caller != null && requestCode >= 0) { activity.ResultTo = caller; activity.RequestCode = requestCode; }
            lock (stack) stack.Add(activity);
            activity.PerformCreate(null);
            if (!activity.IsFinishing)
            {
                activity.PerformStart();
                activity.PerformResume();
            }
            if (prev != null && prev.State == LifeState.Paused && !toClear.Contains(prev))
            {
                prev.PerformStop();
                bool noHistory = (prev.Attribute?.NoHistory ?? false) || prev.Intent?.Flags.HasFlag(ActivityFlags.NoHistory) == true;
                if (noHistory) FinishNow(prev, false);
            }
            foreach (var a in toClear) FinishNow(a, false);
            Reconcile();
        }

        static void TakePicture(Activity caller, Intent intent, int requestCode)
        {
            // No camera app starts. The file from Camera.NextPicture is copied to EXTRA_OUTPUT and
            // the result is Ok. Without that extra the result is Canceled, while Android camera
            // apps then return a small thumbnail in the "data" extra.
            var output = intent.GetParcelableExtra(Android.Provider.MediaStore.ExtraOutput) as Android.Net.Uri;
            var picture = Camera.NextPicture();
            var result = Result.Canceled;
            if (picture != null && output != null)
            {
                var target = output.LocalPath();
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(target)));
                File.Copy(picture, target, true);
                File.SetLastWriteTime(target, DateTime.Now);
                result = Result.Ok;
                Record("camera: picture taken to " + target);
            }
            else Record(picture == null ? "camera: no picture in " + Camera.Folder + " (cancelled)" : "camera: no output uri (cancelled)");
            if (caller != null && requestCode >= 0) caller.PendingResults.Add((requestCode, result, result == Result.Ok ? new Intent() : null));
            // The caller is paused and then resumed by Reconcile, so it sees the result in one
            // main-thread turn with no screen shown in between.
            if (caller != null && caller.State == LifeState.Resumed) { caller.PerformPause(); }
            Reconcile();
        }

        static void Reconcile()
        {
            var top = TopActivity;
            if (top == null || top.IsFinishing) return;
            if (top.State == LifeState.Stopped) top.PerformRestart();
            else if (top.State == LifeState.Created) top.PerformStart();
            if (top.State != LifeState.Resumed) top.PerformResume();
            else if (top.PendingResults.Count > 0) { top.PerformPause(); top.PerformResume(); }
        }

        internal static void Finish(Activity a)
        {
            if (a.IsFinishing) return;
            a.IsFinishing = true;
            Post(() => { FinishNow(a, true); Reconcile(); });
        }

        internal static void FinishAll()
        {
            foreach (var a in Activities) a.IsFinishing = true;
            Post(() => { foreach (var a in Activities.Reverse()) FinishNow(a, true); });
        }

        static void FinishNow(Activity a, bool deliverResult)
        {
            lock (stack) if (!stack.Contains(a)) return;
            a.IsFinishing = true;
            foreach (var d in dialogs.Where(d => d.Context == a).ToList()) { d.Dismiss(); Record("window leaked by " + a.GetType().Name + " (dialog dismissed)"); }
            if (a.State == LifeState.Resumed) a.PerformPause();
            lock (stack) stack.Remove(a);
            if (deliverResult && a.ResultTo != null && a.RequestCode >= 0 && Activities.Contains(a.ResultTo))
                a.ResultTo.PendingResults.Add((a.RequestCode, a.ResultCodeValue, a.ResultDataValue));
            Reconcile();
            // As on Android, a finished activity is stopped and destroyed once the main thread has gone idle after the one
            // now on top has resumed (its idle report to the activity manager), or after Android's 10 s idle timeout.
            var looper = MainLooper;
            new System.Threading.Thread(() =>
            {
                looper.WaitIdle(IdleReportMs, 10000);
                looper.Post(() =>
                {
                    if (a.State == LifeState.Started || a.State == LifeState.Paused) a.PerformStop();
                    if (a.State != LifeState.Destroyed && a.State != LifeState.Initial) a.PerformDestroy();
                });
            }) { IsBackground = true }.Start();
        }

        /// <summary>How long the main thread stays idle before it counts as idle for the activity manager (shorter than the
        /// host's settle time, so that an action's screen comes after the destroys it caused).</summary>
        const int IdleReportMs = 100;

        /// <summary>The Back key: cancels the open dialog or popup menu, else goes to the top activity's OnBackPressed.</summary>
        public static void Back()
        {
            Post(() =>
            {
                var d = dialogs.LastOrDefault();
                if (d != null) { if (d.IsCancelable) d.Cancel(); return; }
                if (OpenPopupMenu != null) { OpenPopupMenu.Dismiss(); return; }
                TopActivity?.OnBackPressed();
            });
        }

        // ---- dialogs -----------------------------------------------------------------------------------------------

        public static IReadOnlyList<Dialog> Dialogs => dialogs.ToList();
        internal static void ShowDialog(Dialog d) { if (!dialogs.Contains(d)) dialogs.Add(d); }
        internal static void HideDialog(Dialog d) => dialogs.Remove(d);

        // ---- services ----------------------------------------------------------------------------------------------

        public static IReadOnlyList<Service> Services => services.Values.ToList();

        internal static ComponentName StartService(Intent intent, bool foreground)
        {
            var type = intent.ComponentType ?? throw new Java.Lang.IllegalStateException("Service Intent must be explicit: " + intent);
            var copy = new Intent(intent);
            Post(() =>
            {
                if (!services.TryGetValue(type, out var s))
                {
                    s = (Service)CreateWithDefaults(type);
                    services[type] = s;
                    Record("service started: " + type.Name + (foreground ? " (foreground)" : ""));
                    s.OnCreate();
                }
                s.OnStartCommand(copy, 0, ++startId);
            });
            return new ComponentName(Application, type);
        }

        internal static bool StopService(Intent intent)
        {
            var type = intent.ComponentType;
            if (type == null || !services.ContainsKey(type)) return false;
            Post(() => { if (services.Remove(type, out var s)) s.OnDestroy(); });
            return true;
        }

        internal static void StopService(Service s) => Post(() => { if (services.Remove(s.GetType())) s.OnDestroy(); });

        /// <summary>Creates a component by its parameterless constructor, or one whose parameters all have defaults.</summary>
        internal static object CreateWithDefaults(Type type)
        {
            var ctors = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            var ctor = ctors.FirstOrDefault(c => c.GetParameters().Length == 0) ?? ctors.FirstOrDefault(c => c.GetParameters().All(p => p.HasDefaultValue));
            if (ctor == null) throw new Java.Lang.RuntimeException("Unable to instantiate " + type.FullName + ": no parameterless constructor");
            return ctor.Invoke(ctor.GetParameters().Select(p => p.DefaultValue).ToArray());
        }

        // ---- notifications, power, permissions ---------------------------------------------------------------------

        internal static void PostNotification(string tag, int id, Notification n) { lock (NotificationsShown) NotificationsShown[(tag ?? "") + "#" + id] = (tag, id, n); }
        internal static void CancelNotification(string tag, int id) { lock (NotificationsShown) NotificationsShown.Remove((tag ?? "") + "#" + id); }
        internal static void CancelAllNotifications() { lock (NotificationsShown) NotificationsShown.Clear(); }

        public static IReadOnlyList<string> Notifications
        {
            get
            {
                lock (NotificationsShown)
                    return NotificationsShown.Values.Select(v => "#" + v.Id + (v.Notification.ChannelId != null ? " [" + v.Notification.ChannelId + "]" : "") + (v.Notification.Ongoing ? " (ongoing)" : "") + " " + v.Notification).ToList();
            }
        }

        internal static void WakeLockChanged(PowerManager.WakeLock w)
        {
            lock (wakeLocks)
            {
                if (w.IsHeld && !wakeLocks.Contains(w)) wakeLocks.Add(w);
                if (!w.IsHeld) wakeLocks.Remove(w);
            }
        }

        public static IReadOnlyList<string> HeldWakeLocks { get { lock (wakeLocks) return wakeLocks.Select(w => w.Flags + " " + w.Tag).ToList(); } }

        public static bool IsGranted(string permission) { lock (granted) return granted.Contains(permission); }

        /// <summary>A permission request, answered as a user who allows it; granted permissions stay granted (device folder).</summary>
        public static void Grant(IEnumerable<string> permissions)
        {
            lock (granted)
            {
                foreach (var p in permissions) if (granted.Add(p)) Record("permission granted: " + p);
                File.WriteAllLines(Path.Combine(Home, "permissions.txt"), granted.OrderBy(p => p));
            }
        }

        internal static void RequestPermissions(string[] permissions, Action<string[], Permission[]> result)
        {
            // Nothing is shown to the user: every requested permission is granted and written to
            // the device folder, while Android asks the user and reports Denied for any the user
            // refuses.
            Grant(permissions);
            // The grant results are posted rather than run at once, so the callback comes after
            // the requesting call returns, as it would on Android.
            Post(() => result(permissions, permissions.Select(p => Permission.Granted).ToArray()));
        }

        /// <summary>The camera: hands over the picture in front of it, HOME/camera/ (the file set in Camera.Picture, else the
        /// first image there by name).</summary>
        public static class Camera
        {
            public static string Folder => Path.Combine(Home, "camera");
            public static string Picture { get; set; }
            public static string NextPicture()
            {
                if (Picture != null) return File.Exists(Picture) ? Picture : null;
                if (!Directory.Exists(Folder)) return null;
                return Directory.GetFiles(Folder).Where(f => f.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase) || f.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
                    .OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
            }
        }
    }
}

namespace Android.Content
{
    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException(string message) : base(message) { }
    }
}
