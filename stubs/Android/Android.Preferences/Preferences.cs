// Stand-in for the Android platform: Android.Preferences (preference screens read from res/xml, values in the default shared preferences).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.Preferences
{
    public class Preference : Java.Lang.Object
    {
        public Preference(Context context) { Context = context; }
        public Context Context { get; }
        public string Key { get; set; }
        public string Title { get; set; }
        public string Summary { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        internal string DefaultValue;
        public ISharedPreferences SharedPreferences => PreferenceManager.GetDefaultSharedPreferences(Context);
        public event EventHandler<PreferenceChangeEventArgs> PreferenceChange;
        public event EventHandler<PreferenceClickEventArgs> PreferenceClick;

        internal bool Change(object value)
        {
            var e = new PreferenceChangeEventArgs(true, this, Java.Lang.Object.FromNet(value));
            PreferenceChange?.Invoke(this, e);
            if (!e.Handled) return false;
            Persist(value);
            return true;
        }

        internal virtual void Persist(object value) { }
        internal void Click() => PreferenceClick?.Invoke(this, new PreferenceClickEventArgs(true, this));
        internal virtual string ValueText => null;

        public class PreferenceChangeEventArgs : EventArgs
        {
            public PreferenceChangeEventArgs(bool handled, Preference preference, Java.Lang.Object newValue) { Handled = handled; Preference = preference; NewValue = newValue; }
            public bool Handled { get; set; }
            public Preference Preference { get; }
            public Java.Lang.Object NewValue { get; }
        }

        public class PreferenceClickEventArgs : EventArgs
        {
            public PreferenceClickEventArgs(bool handled, Preference preference) { Handled = handled; Preference = preference; }
            public bool Handled { get; set; }
            public Preference Preference { get; }
        }
    }

    public class PreferenceGroup : Preference
    {
        readonly List<Preference> children = new List<Preference>();
        public PreferenceGroup(Context context) : base(context) { }
        public int PreferenceCount => children.Count;
        public Preference GetPreference(int index) => children[index];
        public bool AddPreference(Preference preference) { children.Add(preference); return true; }
        public bool RemovePreference(Preference preference) => children.Remove(preference);
        public Preference FindPreference(string key)
        {
            foreach (var c in children)
            {
                if (c.Key == key) return c;
                if (c is PreferenceGroup g && g.FindPreference(key) is Preference p) return p;
            }
            return null;
        }
        internal IEnumerable<Preference> All() => children.SelectMany(c => c is PreferenceGroup g ? new[] { c }.Concat(g.All()) : new[] { c });
    }

    public class PreferenceCategory : PreferenceGroup { public PreferenceCategory(Context context) : base(context) { } }
    public class PreferenceScreen : PreferenceGroup { public PreferenceScreen(Context context) : base(context) { } }

    public class TwoStatePreference : Preference
    {
        public TwoStatePreference(Context context) : base(context) { }
        public bool Checked { get => SharedPreferences.GetBoolean(Key, DefaultValue == "true"); set => SharedPreferences.Edit().PutBoolean(Key, value).Commit(); }
        internal override void Persist(object value) => Checked = (bool)value;
        internal override string ValueText => Checked ? "on" : "off";
    }

    public class CheckBoxPreference : TwoStatePreference { public CheckBoxPreference(Context context) : base(context) { } }
    public class SwitchPreference : TwoStatePreference { public SwitchPreference(Context context) : base(context) { } }

    public class DialogPreference : Preference
    {
        public DialogPreference(Context context) : base(context) { }
        public string DialogTitle { get; set; }
    }

    public class EditTextPreference : DialogPreference
    {
        public EditTextPreference(Context context) : base(context) { EditText = new Android.Widget.EditText(context); }
        public Android.Widget.EditText EditText { get; }
        public string Text { get => SharedPreferences.GetString(Key, DefaultValue); set => SharedPreferences.Edit().PutString(Key, value).Commit(); }
        internal override void Persist(object value) => Text = (string)value;
        internal override string ValueText => Text;
    }

    public class ListPreference : DialogPreference
    {
        public ListPreference(Context context) : base(context) { }
        public string[] GetEntries() => Entries;
        public string[] Entries { get; set; } = Array.Empty<string>();
        public string[] EntryValues { get; set; } = Array.Empty<string>();
        public string Value { get => SharedPreferences.GetString(Key, DefaultValue); set => SharedPreferences.Edit().PutString(Key, value).Commit(); }
        public string Entry { get { int i = Array.IndexOf(EntryValues, Value); return i >= 0 && i < Entries.Length ? Entries[i] : null; } }
        public int FindIndexOfValue(string value) => Array.IndexOf(EntryValues, value);
        public void SetValueIndex(int index) => Value = EntryValues[index];
        internal override void Persist(object value) => Value = (string)value;
        internal override string ValueText => Entry ?? Value;
    }

    public class PreferenceManager : Java.Lang.Object
    {
        readonly Context context;
        internal PreferenceManager(Context context) { this.context = context; }
        public ISharedPreferences SharedPreferences => GetDefaultSharedPreferences(context);
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) => Content.SharedPreferences.Open(HostDevice.PackageName + "_preferences");

        /// <summary>Writes the android:defaultValue of each preference in the xml resource that has no value yet (once, unless readAgain).</summary>
        public static void SetDefaultValues(Context context, int resId, bool readAgain)
        {
            var prefs = GetDefaultSharedPreferences(context);
            // The marker key is kept in the default preferences themselves here, so it shows among
            // the app's values, whereas Android keeps it in a separate shared preferences file.
            if (!readAgain && prefs.GetBoolean("_has_set_default_values", false)) return;
            var editor = prefs.Edit();
            foreach (var p in PreferenceXml.Read(context, resId).All())
            {
                if (p.Key == null || p.DefaultValue == null || prefs.Contains(p.Key)) continue;
                // A plain Preference with a default value also gets it written as a string here,
                // while Android writes defaults only for the preference types that persist a
                // value.
                if (p is TwoStatePreference) editor.PutBoolean(p.Key, p.DefaultValue == "true"); else editor.PutString(p.Key, p.DefaultValue);
            }
            editor.PutBoolean("_has_set_default_values", true);
            editor.Commit();
        }
    }

    internal static class PreferenceXml
    {
        public static PreferenceScreen Read(Context context, int resId)
        {
            var doc = ResourceTable.LoadXml(resId, "xml");
            var screen = new PreferenceScreen(context);
            Fill(context, doc.Root, screen);
            return screen;
        }

        static void Fill(Context context, XElement parent, PreferenceGroup group)
        {
            var a = ResourceTable.AndroidNs;
            foreach (var e in parent.Elements())
            {
                var name = e.Name.LocalName;
                name = name.Substring(name.LastIndexOf('.') + 1);
                // Element names without a matching case become a plain Preference here, whereas
                // Android inflates the named class and fails on a name it cannot load.
                Preference p = name switch
                {
                    "PreferenceCategory" => new PreferenceCategory(context),
                    "PreferenceScreen" => new PreferenceScreen(context),
                    "CheckBoxPreference" => new CheckBoxPreference(context),
                    "SwitchPreference" or "SwitchPreferenceCompat" => new SwitchPreference(context),
                    "EditTextPreference" => new EditTextPreference(context),
                    "ListPreference" => new ListPreference(context),
                    _ => new Preference(context),
                };
                p.Key = ResourceTable.ResolveText((string)e.Attribute(a + "key"));
                p.Title = ResourceTable.ResolveText((string)e.Attribute(a + "title"));
                p.Summary = ResourceTable.ResolveText((string)e.Attribute(a + "summary"));
                p.DefaultValue = ResourceTable.ResolveText((string)e.Attribute(a + "defaultValue"));
                if ((string)e.Attribute(a + "enabled") == "false") p.Enabled = false;
                if (p is ListPreference lp)
                {
                    var entries = (string)e.Attribute(a + "entries");
                    var values = (string)e.Attribute(a + "entryValues");
                    if (entries != null) lp.Entries = ResourceTable.ResolveArray(entries);
                    if (values != null) lp.EntryValues = ResourceTable.ResolveArray(values);
                }
                if (p is EditTextPreference ep)
                {
                    var input = (string)e.Attribute(a + "inputType");
                    if (input != null) ep.EditText.InputType = Android.Text.InputTypesParser.Parse(input);
                }
                group.AddPreference(p);
                if (p is PreferenceGroup g) Fill(context, e, g);
            }
        }
    }

    /// <summary>A settings screen: the host lists its preferences and sets them ("type KEY TEXT", "check KEY on|off", "item KEY N").</summary>
    public class PreferenceActivity : ListActivity
    {
        PreferenceManager manager;
        public PreferenceManager PreferenceManager => manager ??= new PreferenceManager(this);
        public PreferenceScreen PreferenceScreen { get; set; }
        public void AddPreferencesFromResource(int preferencesResId)
        {
            var read = PreferenceXml.Read(this, preferencesResId);
            if (PreferenceScreen == null) PreferenceScreen = read;
            else for (int i = 0; i < read.PreferenceCount; i++) PreferenceScreen.AddPreference(read.GetPreference(i));
        }
        public Preference FindPreference(string key) => PreferenceScreen?.FindPreference(key);
    }
}
