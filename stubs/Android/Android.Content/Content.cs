// Stand-in for the Android platform: Android.Content (contexts, intents, dialogs' interfaces, shared preferences).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768, MultiProcess = 4 }

    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";
        public const string PowerService = "power";
        public const string LocationService = "location";
        public const string InputMethodService = "input_method";
        public const string AudioService = "audio";
        public const string VibratorService = "vibrator";
        public const string ConnectivityService = "connectivity";
        public const string TelephonyService = "phone";
        public const string WindowService = "window";

        protected Context() { }
        protected Context(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }

        public virtual Res.Resources Resources => Res.Resources.System;
        public virtual Context ApplicationContext => HostDevice.Application;
        public virtual string PackageName => HostDevice.PackageName;
        public virtual ContentResolver ContentResolver { get; } = new ContentResolver();
        public virtual PM.PackageManager PackageManager { get; } = new PM.PackageManager();
        public virtual Java.IO.File FilesDir => Dir("files");
        public virtual Java.IO.File CacheDir => Dir("cache");
        public virtual Java.IO.File ExternalCacheDir => Dir("external/cache");
        public virtual Java.IO.File GetExternalFilesDir(string type) => Dir(type == null ? "external/files" : "external/files/" + type);
        public virtual Java.IO.File GetDir(string name, FileCreationMode mode) => Dir("app_" + name);
        public virtual Java.IO.File GetDatabasePath(string name) { Dir("databases"); return new Java.IO.File(Path.Combine(HostDevice.Home, "databases", name)); }
        static Java.IO.File Dir(string relative)
        {
            var path = Path.Combine(HostDevice.Home, relative);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
        public Java.Lang.ICharSequence GetText(int resId) => new Java.Lang.BoxedValue(Resources.GetString(resId));

        public virtual Java.Lang.Object GetSystemService(string name) => HostDevice.GetSystemService(name);
        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        public virtual void StartActivity(Intent intent) => HostDevice.StartActivity(this, intent, -1);
        public virtual void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public virtual ComponentName StartService(Intent service) => HostDevice.StartService(service, false);
        public virtual ComponentName StartForegroundService(Intent service) => HostDevice.StartService(service, true);
        public virtual bool StopService(Intent service) => HostDevice.StopService(service);
        /// <summary>
        /// The broadcast is only recorded here and reaches no receiver, unlike Android, which
        /// delivers it to matching registered receivers.
        /// </summary>
        public virtual void SendBroadcast(Intent intent) => HostDevice.Record("broadcast: " + intent);

        public virtual PM.Permission CheckSelfPermission(string permission) => HostDevice.IsGranted(permission) ? PM.Permission.Granted : PM.Permission.Denied;
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
        protected ContextWrapper(IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer) { }
        public Context BaseContext { get; protected set; }
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Type type) { Type = type; PackageName = context?.PackageName ?? HostDevice.PackageName; }
        public ComponentName(string packageName, string className) { PackageName = packageName; ClassName = className; }
        internal Type Type { get; }
        public string PackageName { get; }
        public string ClassName { get => Type?.FullName ?? className; private set => className = value; }
        string className;
        public override string ToString() => "ComponentInfo{" + PackageName + "/" + ClassName + "}";
    }

    public class ContentResolver : Java.Lang.Object
    {
        public const string SchemeAndroidResource = "android.resource";
        public const string SchemeContent = "content";
        public const string SchemeFile = "file";
        public Stream OpenInputStream(Android.Net.Uri uri) => File.OpenRead(uri.LocalPath());
        public Stream OpenOutputStream(Android.Net.Uri uri) => File.Create(uri.LocalPath());
    }

    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000, SingleTop = 0x20000000, NewTask = 0x10000000, MultipleTask = 0x08000000,
        ClearTop = 0x04000000, ForwardResult = 0x02000000, PreviousIsTop = 0x01000000, ExcludeFromRecents = 0x00800000,
        BroughtToFront = 0x00400000, ResetTaskIfNeeded = 0x00200000, LaunchedFromHistory = 0x00100000,
        ClearWhenTaskReset = 0x00080000, NewDocument = 0x00080000, NoUserAction = 0x00040000, ReorderToFront = 0x00020000,
        NoAnimation = 0x00010000, ClearTask = 0x00008000, TaskOnHome = 0x00004000, GrantReadUriPermission = 1, GrantWriteUriPermission = 2,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryHome = "android.intent.category.HOME";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";

        Bundle extras;
        readonly List<string> categories = new List<string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(Intent other)
        {
            Action = other.Action; Data = other.Data; Component = other.Component; Flags = other.Flags; Package = other.Package;
            if (other.extras != null) extras = new Bundle(other.extras);
            categories.AddRange(other.categories);
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public string Package { get; set; }
        public string Type { get; set; }
        public ICollection<string> Categories => categories;
        public Bundle Extras => extras == null ? null : new Bundle(extras);
        internal Type ComponentType => Component?.Type;

        Bundle E => extras ??= new Bundle();

        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }
        public Intent SetPackage(string package) { Package = package; return this; }
        public Intent SetClass(Context context, Type type) { Component = new ComponentName(context, type); return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent AddCategory(string category) { categories.Add(category); return this; }

        public Intent PutExtra(string name, string value) { E.map[name] = value; return this; }
        public Intent PutExtra(string name, int value) { E.map[name] = value; return this; }
        public Intent PutExtra(string name, long value) { E.map[name] = value; return this; }
        public Intent PutExtra(string name, bool value) { E.map[name] = value; return this; }
        public Intent PutExtra(string name, double value) { E.map[name] = value; return this; }
        public Intent PutExtra(string name, float value) { E.map[name] = value; return this; }
        public Intent PutExtra(string name, string[] value) { E.map[name] = value; return this; }
        public Intent PutExtra(string name, byte[] value) { E.map[name] = value; return this; }
        public Intent PutExtra(string name, Bundle value) { E.map[name] = value; return this; }
        public Intent PutExtra(string name, IParcelable value) { E.map[name] = value; return this; }
        public Intent PutExtras(Bundle extras) { E.PutAll(extras); return this; }
        public Intent PutStringArrayListExtra(string name, IList<string> value) { E.map[name] = value; return this; }
        public Intent RemoveExtra(string name) { extras?.Remove(name); return this; }
        public bool HasExtra(string name) => extras?.ContainsKey(name) ?? false;

        public string GetStringExtra(string name) => extras?.GetString(name);
        public int GetIntExtra(string name, int defaultValue) => extras?.GetInt(name, defaultValue) ?? defaultValue;
        public long GetLongExtra(string name, long defaultValue) => extras?.GetLong(name, defaultValue) ?? defaultValue;
        public bool GetBooleanExtra(string name, bool defaultValue) => extras?.GetBoolean(name, defaultValue) ?? defaultValue;
        public double GetDoubleExtra(string name, double defaultValue) => extras?.GetDouble(name, defaultValue) ?? defaultValue;
        public string[] GetStringArrayExtra(string name) => extras?.GetStringArray(name);
        public byte[] GetByteArrayExtra(string name) => extras?.GetByteArray(name);
        public Bundle GetBundleExtra(string name) => extras?.GetBundle(name);
        public IList<string> GetStringArrayListExtra(string name) => extras?.GetStringArrayList(name);
        public Java.Lang.Object GetParcelableExtra(string name) => extras?.GetParcelable(name);

        /// <summary>
        /// The target comes back unchanged and the title is dropped, unlike Android, which wraps
        /// the target in a new ACTION_CHOOSER intent that carries the title.
        /// </summary>
        public static Intent CreateChooser(Intent target, string title) => target;

        public override string ToString() => "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Data != null ? "dat=" + Data + " " : "")
            + (Flags != 0 ? "flg=0x" + ((int)Flags).ToString("x") + " " : "") + (Component != null ? "cmp=" + Component.ClassName + " " : "") + (extras != null ? "(has extras) " : "") + "}";
    }

    public interface IDialogInterface : IJavaObject
    {
        void Cancel();
        void Dismiss();
    }

    public interface IDialogInterfaceOnClickListener : IJavaObject
    {
        void OnClick(IDialogInterface dialog, int which);
    }

    public interface IDialogInterfaceOnCancelListener : IJavaObject
    {
        void OnCancel(IDialogInterface dialog);
    }

    public interface IDialogInterfaceOnDismissListener : IJavaObject
    {
        void OnDismiss(IDialogInterface dialog);
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener : IJavaObject
    {
        void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key);
    }

    public interface ISharedPreferences : IJavaObject
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesEditor : IJavaObject
    {
        void Apply();
        ISharedPreferencesEditor Clear();
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        ISharedPreferencesEditor Remove(string key);
    }

    /// <summary>Preferences kept in HOME/shared_prefs/NAME.xml in Android's own file format.</summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences>();
        readonly string path;
        readonly Dictionary<string, object> map = new Dictionary<string, object>();
        readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        internal static void ResetAll() { lock (open) open.Clear(); }

        public static SharedPreferences Open(string name)
        {
            lock (open)
            {
                var path = Path.Combine(HostDevice.Home, "shared_prefs", name + ".xml");
                if (!open.TryGetValue(path, out var p)) open[path] = p = new SharedPreferences(path);
                return p;
            }
        }

        SharedPreferences(string path)
        {
            this.path = path;
            if (!File.Exists(path)) return;
            foreach (var e in XDocument.Load(path).Root.Elements())
            {
                var key = (string)e.Attribute("name");
                var v = (string)e.Attribute("value");
                switch (e.Name.LocalName)
                {
                    case "string": map[key] = e.Value; break;
                    case "int": map[key] = int.Parse(v); break;
                    case "long": map[key] = long.Parse(v); break;
                    case "float": map[key] = float.Parse(v, System.Globalization.CultureInfo.InvariantCulture); break;
                    case "boolean": map[key] = v == "true"; break;
                    case "set": map[key] = e.Elements("string").Select(s => s.Value).ToList(); break;
                }
            }
        }

        void Save()
        {
            var root = new XElement("map");
            foreach (var kv in map)
            {
                switch (kv.Value)
                {
                    case string s: root.Add(new XElement("string", new XAttribute("name", kv.Key), s)); break;
                    case int i: root.Add(new XElement("int", new XAttribute("name", kv.Key), new XAttribute("value", i))); break;
                    case long l: root.Add(new XElement("long", new XAttribute("name", kv.Key), new XAttribute("value", l))); break;
                    case float f: root.Add(new XElement("float", new XAttribute("name", kv.Key), new XAttribute("value", f.ToString(System.Globalization.CultureInfo.InvariantCulture)))); break;
                    case bool b: root.Add(new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b ? "true" : "false"))); break;
                    case ICollection<string> set: root.Add(new XElement("set", new XAttribute("name", kv.Key), set.Select(x => new XElement("string", x)))); break;
                }
            }
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            new XDocument(root).Save(path);
        }

        T Get<T>(string key, T defValue)
        {
            lock (map)
            {
                if (!map.TryGetValue(key, out var v)) return defValue;
                if (v is T t) return t;
                throw new Java.Lang.RuntimeException($"java.lang.ClassCastException: {v.GetType().Name} cannot be cast to {typeof(T).Name} (key {key})");
            }
        }

        public IDictionary<string, object> All { get { lock (map) return new Dictionary<string, object>(map); } }
        public bool Contains(string key) { lock (map) return map.ContainsKey(key); }
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public float GetFloat(string key, float defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public long GetLong(string key, long defValue) => Get(key, defValue);
        public string GetString(string key, string defValue) => Get(key, defValue);
        /// <summary>
        /// Android returns a stored set; here the value is the list that PutStringSet stored.
        /// </summary>
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => Get(key, defValues);
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (listeners) if (!listeners.Contains(listener)) listeners.Add(listener); }
        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (listeners) listeners.Remove(listener); }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            readonly HashSet<string> removed = new HashSet<string>();
            bool clear;
            public Editor(SharedPreferences owner) { this.owner = owner; }
            ISharedPreferencesEditor Put(string key, object value) { changes[key] = value; removed.Remove(key); return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => value == null ? Remove(key) : Put(key, value);
            /// <summary>
            /// The values are stored as a list, so duplicates are kept and a null collection
            /// throws, unlike Android, which stores a set copy and removes the key when the
            /// collection is null.
            /// </summary>
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values.ToList());
            public ISharedPreferencesEditor Remove(string key) { removed.Add(key); changes.Remove(key); return this; }
            public ISharedPreferencesEditor Clear() { clear = true; return this; }
            /// <summary>
            /// Apply runs Commit at once, so the file is written on the calling thread before Apply
            /// returns, unlike Android, where apply updates memory at once and writes to disk in
            /// the background.
            /// </summary>
            public void Apply() => Commit();
            public bool Commit()
            {
                var changed = new List<string>();
                lock (owner.map)
                {
                    if (clear) owner.map.Clear();
                    foreach (var k in removed) if (owner.map.Remove(k)) changed.Add(k);
                    foreach (var kv in changes)
                    {
                        if (!owner.map.TryGetValue(kv.Key, out var old) || !Equals(old, kv.Value)) changed.Add(kv.Key);
                        owner.map[kv.Key] = kv.Value;
                    }
                    owner.Save();
                }
                List<ISharedPreferencesOnSharedPreferenceChangeListener> ls;
                lock (owner.listeners) ls = owner.listeners.ToList();
                if (ls.Count > 0 && changed.Count > 0)
                    HostDevice.RunOnMain(() => { foreach (var k in changed) foreach (var l in ls) l.OnSharedPreferenceChanged(owner, k); });
                return true;
            }
        }
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Mcc = 1, Mnc = 2, Locale = 4, Touchscreen = 8, Keyboard = 16, KeyboardHidden = 32, Navigation = 64, Orientation = 128, ScreenLayout = 256, UiMode = 512, ScreenSize = 1024, SmallestScreenSize = 2048, Density = 4096, LayoutDirection = 8192, FontScale = 1073741824 }

    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }

    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1, User = 2, Behind = 3, Sensor = 4, Nosensor = 5, FullSensor = 10, Locked = 14 }

    [Flags]
    public enum ForegroundService { TypeNone = 0, TypeDataSync = 1, TypeMediaPlayback = 2, TypePhoneCall = 4, Location = 8, TypeLocation = 8, TypeConnectedDevice = 16, TypeMediaProjection = 32, TypeCamera = 64, TypeMicrophone = 128 }

    public enum Permission { Denied = -1, Granted = 0 }

    public class PackageInfo : Java.Lang.Object
    {
        public string PackageName { get; internal set; }
        public string VersionName { get; internal set; } = "1.0";
        public int VersionCode { get; internal set; } = 1;
        public long LongVersionCode => VersionCode;
    }

    public class PackageManager : Java.Lang.Object
    {
        /// <summary>
        /// Any package name gets a PackageInfo with the fixed defaults "1.0" and 1, unlike Android,
        /// which throws NameNotFoundException for a package that is not installed and reports the
        /// real version.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) => new PackageInfo { PackageName = packageName };
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => GetPackageInfo(packageName, 0);
        /// <summary>
        /// The package name is ignored here, so every package gets the same intent, unlike Android,
        /// which resolves the named package's launcher activity and returns null when it has none.
        /// </summary>
        public Intent GetLaunchIntentForPackage(string packageName) => HostDevice.LauncherIntent();
        /// <summary>
        /// Every feature is reported as present in this stub, while Android reports only the
        /// features the device has.
        /// </summary>
        public bool HasSystemFeature(string name) => true;
    }

    [Flags]
    public enum PackageInfoFlags { Activities = 1, MetaData = 128 }
}
