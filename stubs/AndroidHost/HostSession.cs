// Stand-in for the Android platform: the host that runs the app as Android would (application, launcher, services)
// and takes a user's actions, one a line. Usable in-process (tests) and from Program (stdin).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;

namespace AndroidHost
{
    public sealed class HostSession : IDisposable
    {
        public const string AppAssemblyName = "QuameFen.RalvoBex.Droid";

        HostSession(Assembly app) { App = app; }

        /// <summary>The app's assembly; null when the host runs its own self-test.</summary>
        public Assembly App { get; }
        /// <summary>How long the main thread must stay idle before an action counts as done.</summary>
        public int SettleMs { get; set; } = 300;
        public int MaxWaitMs { get; set; } = 15000;

        /// <summary>Boots the device in HOME (default: ANDROID_HOST_HOME or ./device), registers the app's resources,
        /// creates its [Application], calls OnCreate and starts its MainLauncher activity. Without the app's Resource
        /// class or resources, it runs the host's own self-test screen instead.</summary>
        public static HostSession Start(string home = null, Assembly app = null, string resourceFolder = null)
        {
            app ??= TryLoad(AppAssemblyName);
            var dir = app == null ? AppContext.BaseDirectory : Path.GetDirectoryName(app.Location);
            HostDevice.Boot(home, PackageName(dir));
            ResourceTable.Reset();
            var resourceClasses = app == null ? Array.Empty<Type>() : Types(app).Where(t => t.Name == "Resource" && t.GetNestedTypes().Length > 0).ToArray();
            var rtxt = Path.Combine(dir, "R.txt");
            resourceFolder ??= Path.Combine(dir, "Resources");
            var launchers = app == null ? new System.Collections.Generic.List<Type>() : Types(app).Where(t => t.GetCustomAttribute<ActivityAttribute>(false)?.MainLauncher == true).OrderBy(t => t.FullName).ToList();
            if (resourceClasses.Length == 0 || !Directory.Exists(resourceFolder) || launchers.Count == 0)
            {
                HostDevice.Record(app == null ? "no app assembly " + AppAssemblyName + ": running the host's self-test"
                    : resourceClasses.Length == 0 || !Directory.Exists(resourceFolder) ? "the app has no Resource class or resources: running the host's self-test"
                    : "no MainLauncher activity in " + app.GetName().Name + ": running the host's self-test");
                var s = new HostSession(null);
                SelfTest.Boot();
                s.Settle();
                return s;
            }
            if (File.Exists(rtxt)) ResourceTable.LoadRTxt(rtxt);
            foreach (var r in resourceClasses) ResourceTable.RegisterClass(r);
            ResourceTable.LoadFolder(resourceFolder);

            var session = new HostSession(app);
            var appType = Types(app).FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>(false) != null && typeof(Application).IsAssignableFrom(t));
            if (launchers.Count > 1) HostDevice.Record("several MainLauncher activities; starting " + launchers[0].FullName);
            HostDevice.LauncherActivity = launchers.FirstOrDefault();
            if (appType != null) HostDevice.CreateApplication(appType); else HostDevice.UseDefaultApplication();
            HostDevice.Application.StartActivity(HostDevice.LauncherIntent());
            session.Settle();
            return session;
        }

        static Assembly TryLoad(string name)
        {
            try { return Assembly.Load(name); } catch (FileNotFoundException) { return null; }
        }

        static Type[] Types(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        /// <summary>The manifest's package: AndroidManifest.xml beside the app or in a parent folder's 001_QuameFen/.</summary>
        static string PackageName(string dir)
        {
            for (var d = new DirectoryInfo(dir); d != null; d = d.Parent)
            {
                foreach (var candidate in new[] { Path.Combine(d.FullName, "AndroidManifest.xml"), Path.Combine(d.FullName, "001_QuameFen", "AndroidManifest.xml") })
                    if (File.Exists(candidate)) return (string)XDocument.Load(candidate).Root.Attribute("package");
            }
            return null;
        }

        /// <summary>Waits until the main thread has been idle for SettleMs.</summary>
        public void Settle() => HostDevice.MainLooper.WaitIdle(SettleMs, MaxWaitMs);

        public string Screen() => HostScreen.Render();

        /// <summary>Does one action (show, tap ID, type ID TEXT, item ID N, check ID on|off, menu ID, dialog BUTTON, back,
        /// start ACTIVITYCLASS, location LAT LON, wait SECONDS, quit) and returns the screen after it. tap and check also
        /// take "LIST N ID", the view ID in row N of the list LIST.</summary>
        public string Act(string line)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0) return Screen();
            var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var verb = parts[0].ToLowerInvariant();
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            string error = null;
            try
            {
                switch (verb)
                {
                    case "show": break;
                    case "tap": HostInput.Tap(Need(rest, "tap ID, tap LIST N ID")); break;
                    case "type":
                        var t = rest.Split(' ', 2);
                        HostInput.Type(Need(t[0], "type ID TEXT"), t.Length > 1 ? t[1] : "");
                        break;
                    case "item":
                        var it = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        if (it.Length != 2 || !int.TryParse(it[1], out var n)) throw new ArgumentException("usage: item ID N");
                        HostInput.Item(it[0], n);
                        break;
                    case "check":
                        var c = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        if ((c.Length != 2 && c.Length != 4) || (c[^1] != "on" && c[^1] != "off")) throw new ArgumentException("usage: check ID on|off, check LIST N ID on|off");
                        HostInput.Check(string.Join(" ", c[..^1]), c[^1] == "on");
                        break;
                    case "menu": HostInput.Menu(Need(rest, "menu ID")); break;
                    case "dialog": HostInput.Dialog(Need(rest, "dialog BUTTON")); break;
                    case "back": HostDevice.Back(); break;
                    case "start": StartActivity(Need(rest, "start ACTIVITYCLASS")); break;
                    case "location":
                        var l = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                        if (l.Length != 2 || !double.TryParse(l[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var lat) || !double.TryParse(l[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var lon))
                            throw new ArgumentException("usage: location LAT LON");
                        Android.Locations.LocationManager.SetDeviceLocation(lat, lon);
                        break;
                    case "wait":
                        if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds)) throw new ArgumentException("usage: wait SECONDS");
                        Thread.Sleep(TimeSpan.FromSeconds(seconds));
                        break;
                    case "quit": Quit = true; return "";
                    default: throw new ArgumentException("unknown action " + verb + " (show, tap, type, item, check, menu, dialog, back, start, location, wait, quit)");
                }
            }
            catch (Exception e)
            {
                while (e is AggregateException a && a.InnerException != null) e = a.InnerException;
                error = "error: " + e.Message;
            }
            Settle();
            var screen = Screen();
            return error == null ? screen : error + Environment.NewLine + screen;
        }

        public bool Quit { get; private set; }

        static string Need(string value, string usage) => string.IsNullOrWhiteSpace(value) ? throw new ArgumentException("usage: " + usage) : value;

        /// <summary>Starts an activity by class name (full, or the class's own name), as Android starts any registered activity.</summary>
        void StartActivity(string name)
        {
            var candidates = (App == null ? new[] { typeof(SelfTest.Screen) } : Types(App))
                .Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract)
                .Where(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase) || string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase)).ToList();
            if (candidates.Count == 0) throw new ArgumentException("no activity class " + name);
            if (candidates.Count > 1) throw new ArgumentException(name + " names several activities: " + string.Join(", ", candidates.Select(t => t.FullName)));
            HostDevice.Application.StartActivity(new Intent(HostDevice.Application, candidates[0]).AddFlags(ActivityFlags.NewTask));
        }

        public void Dispose() => HostDevice.Shutdown();
    }
}
