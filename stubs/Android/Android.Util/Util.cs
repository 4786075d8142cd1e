// Stand-in for the Android platform: Android.Util (log, sizes, attribute sets read from layout XML).
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Util
{
    /// <summary>
    /// Imitates Android.Util: applies a layout element's common attributes to a new view, appends
    /// log lines to a file, and converts dimensions using fixed screen metrics.
    /// </summary>
    public interface IAttributeSet : IJavaObject
    {
        int AttributeCount { get; }
        string GetAttributeValue(string namespaceUri, string name);
    }

    /// <summary>The attributes of one layout element, as the inflater hands them to a view's constructor.</summary>
    public sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
    {
        internal XmlAttributeSet(XElement element) { Element = element; }
        internal XElement Element { get; }
        public int AttributeCount => Element.Attributes().Count();
        public string GetAttributeValue(string namespaceUri, string name) => (string)Element.Attribute(XName.Get(name, namespaceUri ?? ""));
        string A(string name) => (string)Element.Attribute(ResourceTable.AndroidNs + name);

        internal static void Apply(View view, XmlAttributeSet attrs)
        {
            var id = attrs.A("id");
            if (id != null) view.Id = ResourceTable.ResolveId(id);
            var vis = attrs.A("visibility");
            if (vis != null) view.Visibility = LayoutInflater.ParseVisibility(vis);
            if (attrs.A("enabled") == "false") view.Enabled = false;
            if (attrs.A("focusable") == "false") view.Focusable = false;
            if (attrs.A("clickable") == "true") view.Clickable = true;
            var tag = attrs.A("tag");
            if (tag != null) view.Tag = ResourceTable.ResolveText(tag);
            var desc = attrs.A("contentDescription");
            if (desc != null) view.ContentDescription = ResourceTable.ResolveText(desc);
            if (view is TextView tv)
            {
                var text = attrs.A("text");
                if (text != null) tv.Text = ResourceTable.ResolveText(text);
                var hint = attrs.A("hint");
                if (hint != null) tv.Hint = ResourceTable.ResolveText(hint);
                var input = attrs.A("inputType");
                if (input != null) tv.InputType = Android.Text.InputTypesParser.Parse(input);
                if (attrs.A("password") == "true") tv.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationPassword;
            }
            if (view is CompoundButton cb && attrs.A("checked") == "true") cb.Checked = true;
            if (view is SearchView sv)
            {
                var hint = attrs.A("queryHint");
                if (hint != null) sv.QueryHint = ResourceTable.ResolveText(hint);
            }
            var entries = attrs.A("entries");
            if (entries != null && view is AdapterView av)
                av.Adapter = new ArrayAdapter<string>(view.Context, view is Spinner ? Android.Resource.Layout.SimpleSpinnerItem : Android.Resource.Layout.SimpleListItem1, ResourceTable.ResolveArray(entries));
        }
    }

    public static class Log
    {
        static void Write(string level, string tag, string msg)
        {
            try
            {
                File.AppendAllText(Path.Combine(HostDevice.Home, "logcat.txt"), $"{DateTime.Now:MM-dd HH:mm:ss.fff} {level}/{tag}: {msg}{System.Environment.NewLine}");
            }
            catch (IOException) { }
        }
        /// <summary>
        /// Android returns the number of bytes written; these always return 0, and lines go to
        /// logcat.txt, with write failures dropped.
        /// </summary>
        public static int Verbose(string tag, string msg) { Write("V", tag, msg); return 0; }
        public static int Debug(string tag, string msg) { Write("D", tag, msg); return 0; }
        public static int Info(string tag, string msg) { Write("I", tag, msg); return 0; }
        public static int Warn(string tag, string msg) { Write("W", tag, msg); return 0; }
        public static int Error(string tag, string msg) { Write("E", tag, msg); return 0; }
        public static int Error(string tag, string msg, Java.Lang.Throwable tr) { Write("E", tag, msg + "\n" + tr); return 0; }
        public static int Wtf(string tag, string msg) { Write("F", tag, msg); return 0; }
        public static int Debug(string tag, string format, params object[] args) { Write("D", tag, string.Format(format, args)); return 0; }
        public static int Info(string tag, string format, params object[] args) { Write("I", tag, string.Format(format, args)); return 0; }
        public static int Error(string tag, string format, params object[] args) { Write("E", tag, string.Format(format, args)); return 0; }
    }

    public class Size : Java.Lang.Object
    {
        public Size(int width, int height) { Width = width; Height = height; }
        public int Width { get; }
        public int Height { get; }
        public override string ToString() => Width + "x" + Height;
        public override bool Equals(object obj) => obj is Size s && s.Width == Width && s.Height == Height;
        public override int GetHashCode() => Width * 31 + Height;
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        /// <summary>
        /// A new Android DisplayMetrics holds zeros until filled; these defaults describe one fixed
        /// screen.
        /// </summary>
        public float Density { get; set; } = 2.625f;
        public int DensityDpi { get; set; } = 420;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 2160;
        public float ScaledDensity { get; set; } = 2.625f;
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3, In = 4, Mm = 5 }

    public static class TypedValue
    {
        /// <summary>
        /// Android converts pt, in and mm with xdpi, not densityDpi; here 72 pt gives 72 * 420 / 72
        /// = 420 px.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit switch { ComplexUnitType.Dip => value * metrics.Density, ComplexUnitType.Sp => value * metrics.ScaledDensity, ComplexUnitType.Pt => value * metrics.DensityDpi / 72f, ComplexUnitType.In => value * metrics.DensityDpi, ComplexUnitType.Mm => value * metrics.DensityDpi / 25.4f, _ => value };
    }
}
