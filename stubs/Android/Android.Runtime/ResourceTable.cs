// Stand-in for the Android platform: the resource table (what aapt and the AssetManager give a real app).
// The host registers the app's generated Resource class (or R.txt) and its res folder here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;

namespace Android.Runtime
{
    /// <summary>
    /// Keeps a table of resource ids and their type/name pairs, and reads values and layout files
    /// straight from a res folder at run time, where Android reads a table that aapt has compiled.
    /// A name found in neither the registered classes nor the folder gets an id counted up from
    /// 0x7f7f0000 when it is first asked for. Resolution is simpler than Android's: only some
    /// folder qualifiers are read, dimensions are not scaled, and the plural form follows a fixed
    /// rule rather than the locale.
    /// </summary>
    public static class ResourceTable
    {
        public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        static readonly object gate = new object();
        static readonly Dictionary<int, (string Type, string Name)> names = new Dictionary<int, (string, string)>();
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, string> builtInLayouts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        static int nextDynamicId = 0x7f7f0000;

        static ResourceTable() { Reset(); }

        /// <summary>The folder the resources were loaded from (res/ or Resources/).</summary>
        public static string ResourceFolder { get; private set; }

        public static void Reset()
        {
            lock (gate)
            {
                names.Clear(); ids.Clear(); values.Clear(); files.Clear(); builtInLayouts.Clear();
                ResourceFolder = null;
                foreach (var nested in typeof(Android.Resource).GetNestedTypes())
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
                        Register((int)f.GetValue(null), TypeName(nested.Name), "android:" + FrameworkName(f.Name));
                values["string/android:ok"] = "OK";
                values["string/android:cancel"] = "Cancel";
                values["string/android:yes"] = "Yes";
                values["string/android:no"] = "No";
                const string oneText = "<TextView xmlns:android=\"http://schemas.android.com/apk/res/android\" android:id=\"@android:id/text1\" />";
                builtInLayouts["android:simple_list_item_1"] = oneText;
                builtInLayouts["android:simple_spinner_item"] = oneText;
                builtInLayouts["android:simple_spinner_dropdown_item"] = oneText;
                builtInLayouts["android:simple_dropdown_item_1line"] = oneText;
                builtInLayouts["android:simple_list_item_2"] = "<LinearLayout xmlns:android=\"http://schemas.android.com/apk/res/android\"><TextView android:id=\"@android:id/text1\" /><TextView android:id=\"@android:id/text2\" /></LinearLayout>";
            }
        }

        /// <summary>android.R's own spelling of a binding name: SimpleListItem1 -> simple_list_item_1, Text1 -> text1.</summary>
        static string FrameworkName(string bindingName)
        {
            switch (bindingName)
            {
                case "SimpleListItem1": return "simple_list_item_1";
                case "SimpleListItem2": return "simple_list_item_2";
                case "SimpleDropDownItem1Line": return "simple_dropdown_item_1line";
            }
            var sb = new StringBuilder();
            foreach (var c in bindingName)
            {
                if (char.IsUpper(c) && sb.Length > 0) sb.Append('_');
                sb.Append(char.ToLowerInvariant(c));
            }
            return sb.ToString();
        }

        static string TypeName(string className)
        {
            switch (className)
            {
                case "Boolean": return "bool";
                case "Dimension": return "dimen";
                case "Attribute": return "attr";
                default: return className.ToLowerInvariant();
            }
        }

        /// <summary>Registers the int constants of a generated Resource class (nested Layout, Id, String, ...).</summary>
        public static void RegisterClass(Type resourceClass)
        {
            foreach (var nested in resourceClass.GetNestedTypes(BindingFlags.Public | BindingFlags.NonPublic))
                RegisterClassFields(nested, "");
        }

        static void RegisterClassFields(Type nested, string prefix)
        {
            var type = TypeName(nested.Name);
            foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (f.FieldType != typeof(int)) continue;
                Register((int)f.GetValue(null), type, prefix + f.Name);
            }
        }

        /// <summary>Reads aapt's R.txt ("int id name 0x7f0a0001").</summary>
        public static void LoadRTxt(string path)
        {
            foreach (var line in File.ReadLines(path))
            {
                var parts = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length == 4 && parts[0] == "int")
                    Register(Convert.ToInt32(parts[3], 16), parts[1], parts[2]);
            }
        }

        public static void Register(int id, string type, string name)
        {
            lock (gate)
            {
                names[id] = (type, name);
                ids[type + "/" + name] = id;
            }
        }

        /// <summary>Loads a resource folder: values*/ (strings, bools, colors, integers, dimens, arrays) and the
        /// files of layout, menu, xml, drawable, mipmap, raw.</summary>
        public static void LoadFolder(string resDir)
        {
            ResourceFolder = resDir;
            var dirs = Directory.GetDirectories(resDir).OrderBy(d => d.Length).ToList();
            foreach (var dir in dirs)
            {
                var dirName = Path.GetFileName(dir);
                var type = dirName.Split('-')[0].ToLowerInvariant();
                bool qualified = dirName.Contains('-');
                // Android picks the folder whose qualifiers best match the device; this stub skips
                // every qualified folder except values-v*, layout-v* and those naming a density.
                // Folders are taken shortest name first, so the unqualified folder is read first
                // and its entries win. Among qualified folders, the first one read keeps a key.
                if (qualified && !dirName.StartsWith("values-v") && !dirName.StartsWith("layout-v") && !dirName.Contains("dpi")) continue;
                if (type == "values")
                {
                    foreach (var file in Directory.GetFiles(dir, "*.xml")) LoadValues(file, !qualified);
                }
                else
                {
                    foreach (var file in Directory.GetFiles(dir))
                    {
                        var name = Path.GetFileName(file);
                        int dot = name.IndexOf('.');
                        if (dot > 0) name = name.Substring(0, dot);
                        var key = type + "/" + name;
                        if (!files.ContainsKey(key) || !qualified) files[key] = file;
                        GetId(type, name, true);
                        if (type == "layout" || type == "menu") ScanIds(file);
                    }
                }
            }
        }

        static void ScanIds(string file)
        {
            try
            {
                foreach (var a in XDocument.Load(file).Descendants().Attributes(AndroidNs + "id"))
                    if (a.Value.StartsWith("@+id/")) GetId("id", a.Value.Substring(5), true);
            }
            catch (System.Xml.XmlException) { }
        }

        static void LoadValues(string file, bool overwrite)
        {
            var doc = XDocument.Load(file);
            foreach (var e in doc.Root.Elements())
            {
                var name = (string)e.Attribute("name");
                if (name == null) continue;
                var type = e.Name.LocalName;
                if (type == "item") type = (string)e.Attribute("type") ?? "item";
                object value;
                switch (type)
                {
                    case "string": value = Unescape(InnerText(e)); break;
                    case "bool": value = ResolveText(e.Value.Trim()) == "true"; type = "bool"; break;
                    case "integer": value = int.Parse(ResolveText(e.Value.Trim()), CultureInfo.InvariantCulture); break;
                    case "color": value = e.Value.Trim(); break;
                    case "dimen": value = e.Value.Trim(); break;
                    case "string-array":
                    case "array":
                    case "integer-array":
                        value = e.Elements("item").Select(i => Unescape(InnerText(i))).ToArray();
                        type = "array";
                        break;
                    case "plurals":
                        value = e.Elements("item").ToDictionary(i => (string)i.Attribute("quantity"), i => Unescape(InnerText(i)));
                        break;
                    case "id": GetId("id", name, true); continue;
                    default: value = e.Value; break;
                }
                var key = type + "/" + name;
                if (overwrite || !values.ContainsKey(key)) values[key] = value;
                GetId(type, name, true);
            }
        }

        static string InnerText(XElement e)
        {
            var sb = new StringBuilder();
            foreach (var n in e.Nodes())
                sb.Append(n is XText t ? t.Value : n is XElement x ? InnerText(x) : "");
            return sb.ToString();
        }

        static string Unescape(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    var c = s[++i];
                    sb.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }

        /// <summary>The id of a resource; with create, a name no table holds yet gets an id of its own (as aapt would).</summary>
        public static int GetId(string type, string name, bool create = false)
        {
            lock (gate)
            {
                if (ids.TryGetValue(type + "/" + name, out var id)) return id;
                if (!create) return 0;
                id = nextDynamicId++;
                Register(id, type, name);
                return id;
            }
        }

        public static bool TryGetName(int id, out string type, out string name)
        {
            lock (gate)
            {
                if (names.TryGetValue(id, out var n)) { type = n.Type; name = n.Name; return true; }
                type = name = null;
                return false;
            }
        }

        public static string NameOf(int id) => TryGetName(id, out _, out var name) ? name : (id == -1 || id == 0 ? null : "0x" + id.ToString("x"));

        static object Value(int id, string expectedType)
        {
            if (!TryGetName(id, out var type, out var name))
                throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            if (type != expectedType && !(expectedType == "array" && type.EndsWith("array")))
                throw new Android.Content.Res.Resources.NotFoundException($"Resource ID #0x{id:x} is {type}/{name}, not a {expectedType}");
            lock (gate)
            {
                if (values.TryGetValue(expectedType + "/" + name, out var v)) return v;
            }
            throw new Android.Content.Res.Resources.NotFoundException($"{type}/{name} has no value in the resource folder");
        }

        public static string GetString(int id) => (string)Value(id, "string");
        public static bool GetBoolean(int id) => (bool)Value(id, "bool");
        public static int GetInteger(int id) => (int)Value(id, "integer");
        public static string[] GetStringArray(int id) => (string[])Value(id, "array");
        public static int GetColor(int id) => ParseColor(ResolveText((string)Value(id, "color")));
        public static string GetQuantityString(int id, int quantity)
        {
            var map = (Dictionary<string, string>)Value(id, "plurals");
            // Android chooses the quantity by the locale's plural rules, so in English a count of
            // 0 gives other. This stub picks one for 1, zero for 0 only when a zero item exists,
            // and other for any other count. If the chosen item is missing it falls back to the
            // first item.
            return map.TryGetValue(quantity == 1 ? "one" : quantity == 0 && map.ContainsKey("zero") ? "zero" : "other", out var s) ? s : map.Values.First();
        }

        /// <summary>
        /// Android's getDimension converts dp, sp and other units to pixels by the display metrics;
        /// this stub returns only the leading number as written, so 16dp gives 16 and 1.5sp gives
        /// 1.5.
        /// </summary>
        public static float GetDimension(int id)
        {
            var s = ResolveText((string)Value(id, "dimen"));
            var digits = new string(s.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            return float.Parse(digits, CultureInfo.InvariantCulture);
        }

        public static int ParseColor(string s)
        {
            s = s.Trim().TrimStart('#');
            if (s.Length == 3 || s.Length == 4) s = string.Concat(s.Select(c => new string(c, 2)));
            uint v = uint.Parse(s, NumberStyles.HexNumber);
            if (s.Length == 6) v |= 0xff000000;
            return unchecked((int)v);
        }

        /// <summary>Resolves a reference written in XML: "@string/x", "@android:string/ok", "@color/x", "@bool/x";
        /// any other text is returned as written.</summary>
        public static string ResolveText(string text)
        {
            if (string.IsNullOrEmpty(text) || text[0] != '@' || !text.Contains('/')) return text;
            var (type, name) = SplitReference(text);
            lock (gate)
            {
                if (values.TryGetValue(type + "/" + name, out var v))
                    return v is bool b ? (b ? "true" : "false") : v is string[] a ? string.Join(",", a) : Convert.ToString(v, CultureInfo.InvariantCulture);
            }
            return text;
        }

        public static string[] ResolveArray(string text)
        {
            var (type, name) = SplitReference(text);
            lock (gate) return values.TryGetValue("array/" + name, out var v) ? (string[])v : Array.Empty<string>();
        }

        static (string Type, string Name) SplitReference(string text)
        {
            var s = text.TrimStart('@', '+', '?');
            string prefix = "";
            if (s.StartsWith("android:")) { prefix = "android:"; s = s.Substring(8); }
            int slash = s.IndexOf('/');
            return (s.Substring(0, slash), prefix + s.Substring(slash + 1));
        }

        /// <summary>The id a reference names ("@+id/x", "@id/x", "@android:id/list", "@layout/x"); new ids are made for "@+id/".</summary>
        public static int ResolveId(string reference)
        {
            if (string.IsNullOrEmpty(reference) || reference[0] != '@') return 0;
            var (type, name) = SplitReference(reference);
            return GetId(type, name, reference.StartsWith("@+") || type == "id");
        }

        /// <summary>The XML of a layout, menu or xml resource.</summary>
        public static XDocument LoadXml(int id, string expectedType)
        {
            if (!TryGetName(id, out var type, out var name))
                throw new Android.Content.Res.Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            string xml;
            lock (gate)
            {
                if (builtInLayouts.TryGetValue(name, out xml)) return XDocument.Parse(xml);
                if (!files.TryGetValue(type + "/" + name, out var path))
                    throw new Android.Content.Res.Resources.NotFoundException($"{type}/{name}: no file in the resource folder {ResourceFolder}");
                return XDocument.Load(path);
            }
        }

        public static string GetFilePath(int id)
        {
            if (!TryGetName(id, out var type, out var name)) return null;
            lock (gate) return files.TryGetValue(type + "/" + name, out var path) ? path : null;
        }
    }
}
