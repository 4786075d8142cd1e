// Stand-in for the Android platform: Android.Content.Res (resources read from the registered resource table) and Android.Net.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Android.Runtime;

namespace Android.Content.Res
{
    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2, Square = 3 }

    public class Configuration : Java.Lang.Object
    {
        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public int ScreenWidthDp { get; set; } = 411;
        public int ScreenHeightDp { get; set; } = 823;
        public int SmallestScreenWidthDp { get; set; } = 411;
        public float FontScale { get; set; } = 1f;
        public Java.Util.Locale Locale { get; set; } = new Java.Util.Locale("en", "US");
    }

    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        public class NotFoundException : Java.Lang.RuntimeException
        {
            public NotFoundException() { }
            public NotFoundException(string message) : base(message) { }
        }

        public Configuration Configuration { get; } = new Configuration();
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public string GetString(int id) => ResourceTable.GetString(id);
        public string GetString(int id, params Java.Lang.Object[] formatArgs) => JavaFormat.Format(ResourceTable.GetString(id), formatArgs);
        public string GetQuantityString(int id, int quantity) => ResourceTable.GetQuantityString(id, quantity);
        public string GetQuantityString(int id, int quantity, params Java.Lang.Object[] formatArgs) => JavaFormat.Format(ResourceTable.GetQuantityString(id, quantity), formatArgs);
        public Java.Lang.ICharSequence GetText(int id) => new Java.Lang.BoxedValue(GetString(id));
        public bool GetBoolean(int id) => ResourceTable.GetBoolean(id);
        public int GetInteger(int id) => ResourceTable.GetInteger(id);
        public string[] GetStringArray(int id) => ResourceTable.GetStringArray(id);
        public float GetDimension(int id) => ResourceTable.GetDimension(id) * DisplayMetrics.Density;
        public int GetDimensionPixelSize(int id) => (int)Math.Round(GetDimension(id));
        public Android.Graphics.Color GetColor(int id) => new Android.Graphics.Color(ResourceTable.GetColor(id));
        public Android.Graphics.Color GetColor(int id, Theme theme) => GetColor(id);
        public string GetResourceEntryName(int id) => ResourceTable.TryGetName(id, out _, out var n) ? n : throw new NotFoundException("#0x" + id.ToString("x"));
        public string GetResourceName(int id) => ResourceTable.TryGetName(id, out var t, out var n) ? HostDevice.PackageName + ":" + t + "/" + n : throw new NotFoundException("#0x" + id.ToString("x"));
        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (name.Contains(":")) name = name.Substring(name.IndexOf(':') + 1);
            if (name.Contains("/")) { defType = name.Substring(0, name.IndexOf('/')); name = name.Substring(name.IndexOf('/') + 1); }
            return ResourceTable.GetId(defType, defPackage == "android" ? "android:" + name : name);
        }

        public class Theme : Java.Lang.Object { }
    }

    /// <summary>java.lang.String.format as Android's getString(id, args) uses it: %s %d %f %x %%, with n$ positions.</summary>
    internal static class JavaFormat
    {
        static readonly Regex spec = new Regex(@"%(\d+\$)?([-#+ 0,(]*)(\d+)?(\.\d+)?([sSdfxXcbBn%])");

        public static string Format(string format, Java.Lang.Object[] args)
        {
            int next = 0;
            return spec.Replace(format, m =>
            {
                var conv = m.Groups[5].Value;
                if (conv == "%") return "%";
                if (conv == "n") return "\n";
                int index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value.TrimEnd('$')) - 1 : next++;
                object arg = args != null && index < args.Length ? args[index]?.ToNetObject() : null;
                string flags = m.Groups[2].Value;
                string s;
                switch (conv)
                {
                    case "d": s = Convert.ToInt64(arg, CultureInfo.InvariantCulture).ToString(flags.Contains(",") ? "#,0" : "0", CultureInfo.InvariantCulture); break;
                    case "f":
                        int prec = m.Groups[4].Success ? int.Parse(m.Groups[4].Value.Substring(1)) : 6;
                        s = Convert.ToDouble(arg, CultureInfo.InvariantCulture).ToString((flags.Contains(",") ? "#,0." : "0.") + new string('0', prec), CultureInfo.InvariantCulture).TrimEnd('.');
                        break;
                    case "x": s = Convert.ToInt64(arg, CultureInfo.InvariantCulture).ToString("x"); break;
                    case "X": s = Convert.ToInt64(arg, CultureInfo.InvariantCulture).ToString("X"); break;
                    case "b": case "B": s = arg == null ? "false" : arg is bool b ? (b ? "true" : "false") : "true"; break;
                    case "S": s = (arg?.ToString() ?? "null").ToUpperInvariant(); break;
                    default: s = arg is bool bb ? (bb ? "true" : "false") : Convert.ToString(arg, CultureInfo.InvariantCulture) ?? "null"; break;
                }
                if (m.Groups[3].Success)
                {
                    int width = int.Parse(m.Groups[3].Value);
                    s = flags.Contains("-") ? s.PadRight(width) : s.PadLeft(width, flags.Contains("0") ? '0' : ' ');
                }
                return s;
            });
        }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        public Locale(string language, string country) { Language = language; Country = country; }
        public string Language { get; }
        public string Country { get; }
        public static Locale Default => new Locale("en", "US");
        public static Locale Us => new Locale("en", "US");
        public override string ToString() => Language + "_" + Country;
    }
}

namespace Android.Net
{
    public abstract class Uri : Java.Lang.Object
    {
        public static Uri Parse(string uriString) => new StringUri(uriString);
        public static Uri FromFile(Java.IO.File file) => new StringUri("file://" + file.AbsolutePath);
        public abstract string Scheme { get; }
        public abstract string Path { get; }
        public abstract string Host { get; }
        public string LastPathSegment => Path?.TrimEnd('/').Split('/').LastOrDefault();
        public static string Encode(string s) => global::System.Uri.EscapeDataString(s ?? "");
        public static string Decode(string s) => global::System.Uri.UnescapeDataString(s ?? "");
        internal string LocalPath() => Scheme == "file" ? Path : AndroidX.Core.Content.FileProvider.PathOf(this) ?? Path;

        sealed class StringUri : Uri
        {
            readonly string text;
            public StringUri(string text) { this.text = text; }
            public override string Scheme { get { int i = text.IndexOf(':'); return i > 0 ? text.Substring(0, i) : null; } }
            public override string Path
            {
                get
                {
                    var rest = Scheme == null ? text : text.Substring(Scheme.Length + 1);
                    if (rest.StartsWith("//")) { rest = rest.Substring(2); int slash = rest.IndexOf('/'); rest = slash >= 0 ? rest.Substring(slash) : ""; }
                    int q = rest.IndexOf('?');
                    return q >= 0 ? rest.Substring(0, q) : rest;
                }
            }
            public override string Host
            {
                get
                {
                    var rest = Scheme == null ? text : text.Substring(Scheme.Length + 1);
                    if (!rest.StartsWith("//")) return null;
                    rest = rest.Substring(2);
                    int slash = rest.IndexOfAny(new[] { '/', '?' });
                    return slash >= 0 ? rest.Substring(0, slash) : rest;
                }
            }
            public override string ToString() => text;
            public override bool Equals(object obj) => obj is StringUri u && u.text == text;
            public override int GetHashCode() => text.GetHashCode();
        }
    }
}
