// Stand-in for the Android platform: Android.Graphics. A Bitmap keeps the encoded image it was read from and the
// dimensions read from its header (JPEG or PNG); it does not decode pixels.
using System;
using System.IO;
using Android.Runtime;

namespace Android.Graphics
{
    public struct Color
    {
        readonly uint argb;
        public Color(int argb) { this.argb = unchecked((uint)argb); }
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { argb = (uint)((a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255)); }
        public byte A => (byte)(argb >> 24);
        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;
        public int ToArgb() => unchecked((int)argb);
        public static implicit operator int(Color c) => c.ToArgb();
        public static bool operator ==(Color a, Color b) => a.argb == b.argb;
        public static bool operator !=(Color a, Color b) => a.argb != b.argb;
        public override bool Equals(object obj) => obj is Color c && c.argb == argb;
        public override int GetHashCode() => (int)argb;
        public override string ToString() => "#" + argb.ToString("X8");
        public static Color ParseColor(string colorString) => new Color(ResourceTable.ParseColor(colorString));
        public static Color Argb(int a, int r, int g, int b) => new Color(r, g, b, a);
        public static Color Rgb(int r, int g, int b) => new Color(r, g, b);
        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Transparent => new Color(0);
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color Green => new Color(unchecked((int)0xFF008000));
        public static Color Blue => new Color(unchecked((int)0xFF0000FF));
        public static Color Yellow => new Color(unchecked((int)0xFFFFFF00));
        public static Color Gray => new Color(unchecked((int)0xFF808080));
        public static Color LightGray => new Color(unchecked((int)0xFFD3D3D3));
        public static Color DarkGray => new Color(unchecked((int)0xFFA9A9A9));
        public static Color Orange => new Color(unchecked((int)0xFFFFA500));
        public static Color DarkGreen => new Color(unchecked((int)0xFF006400));
        public static Color DarkRed => new Color(unchecked((int)0xFF8B0000));
        public static Color Gold => new Color(unchecked((int)0xFFFFD700));
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Typeface : Java.Lang.Object
    {
        public static Typeface Default { get; } = new Typeface();
        public static Typeface DefaultBold { get; } = new Typeface();
        /// <summary>
        /// The style is ignored, and the family itself (or Default) comes back unchanged, so Bold
        /// and Italic have no effect.
        /// </summary>
        public static Typeface Create(Typeface family, TypefaceStyle style) => family ?? Default;
    }

    public class Matrix : Java.Lang.Object
    {
        public float Rotation { get; private set; }
        public bool PreRotate(float degrees) { Rotation = (Rotation + degrees) % 360; return true; }
        public bool PostRotate(float degrees) { Rotation = (Rotation + degrees) % 360; return true; }
        public void SetRotate(float degrees) => Rotation = degrees % 360;
        /// <summary>
        /// Scaling is accepted and reported as done, but nothing is stored, because this stub's
        /// Matrix keeps only a rotation.
        /// </summary>
        public bool PreScale(float sx, float sy) => true;
        public bool PostScale(float sx, float sy) => true;
    }

    public class Bitmap : Java.Lang.Object
    {
        internal byte[] Encoded;
        internal string Source;

        internal Bitmap(byte[] encoded, int width, int height, string source) { Encoded = encoded; Width = width; Height = height; Source = source; }

        public int Width { get; }
        public int Height { get; }
        public int ByteCount => Width * Height * 4;
        public bool IsRecycled { get; private set; }
        public void Recycle() { IsRecycled = true; }

        /// <summary>Writes the image it was read from (no pixel re-encoding here).</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (IsRecycled) throw new Java.Lang.IllegalStateException("Can't compress a recycled bitmap");
            if (Encoded == null) return false;
            stream.Write(Encoded, 0, Encoded.Length);
            return true;
        }

        public static Bitmap CreateBitmap(Bitmap source, int x, int y, int width, int height, Matrix m, bool filter)
        {
            // The x, y and filter arguments are ignored, so nothing is cropped. The result keeps
            // the source's bytes and only takes the given size, swapped when the rotation is 90 or
            // 270.
            bool turn = m != null && (Math.Abs(m.Rotation) == 90 || Math.Abs(m.Rotation) == 270);
            return new Bitmap(source.Encoded, turn ? height : width, turn ? width : height, source.Source);
        }

        public static Bitmap CreateScaledBitmap(Bitmap src, int dstWidth, int dstHeight, bool filter) => new Bitmap(src.Encoded, dstWidth, dstHeight, src.Source);
        public static Bitmap CreateBitmap(int width, int height, Config config) => new Bitmap(null, width, height, "blank");
        public override string ToString() => Width + "x" + Height + (Source != null ? " " + Path.GetFileName(Source) : "");

        public enum CompressFormat { Jpeg = 0, Png = 1, Webp = 2 }
        public enum Config { Alpha8 = 1, Rgb565 = 3, Argb4444 = 4, Argb8888 = 5 }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; } = 1;
            public int OutWidth { get; set; }
            public int OutHeight { get; set; }
            public string OutMimeType { get; set; }
            public Bitmap.Config InPreferredConfig { get; set; }
        }

        public static Bitmap DecodeFile(string pathName) => DecodeFile(pathName, null);
        public static Bitmap DecodeFile(string pathName, Options opts) => File.Exists(pathName) ? DecodeByteArray(File.ReadAllBytes(pathName), opts, pathName) : null;
        public static Bitmap DecodeStream(Stream stream) { var ms = new MemoryStream(); stream.CopyTo(ms); return DecodeByteArray(ms.ToArray(), null, null); }
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) { var b = new byte[length]; Array.Copy(data, offset, b, 0, length); return DecodeByteArray(b, null, null); }

        static Bitmap DecodeByteArray(byte[] data, Options opts, string source)
        {
            // Only PNG and JPEG headers are recognised, so WebP, GIF, BMP and any other format
            // give null.
            if (!ImageHeader.TryRead(data, out int w, out int h, out string mime)) return null;
            // Any sample size divides the dimensions as given. For example, a 1000x600 image with
            // 3 yields 333x200, whereas Android rounds the sample size down to a power of two.
            int sample = Math.Max(1, opts?.InSampleSize ?? 1);
            if (opts != null) { opts.OutWidth = w / sample; opts.OutHeight = h / sample; opts.OutMimeType = mime; if (opts.InJustDecodeBounds) return null; }
            return new Bitmap(data, w / sample, h / sample, source);
        }
    }

    internal static class ImageHeader
    {
        public static bool TryRead(byte[] d, out int width, out int height, out string mime)
        {
            width = height = 0; mime = null;
            if (d.Length > 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                width = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
                height = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
                mime = "image/png";
                return true;
            }
            if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    int marker = d[i + 1];
                    int len = d[i + 2] << 8 | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        height = d[i + 5] << 8 | d[i + 6];
                        width = d[i + 7] << 8 | d[i + 8];
                        mime = "image/jpeg";
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object { }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; }
    }
}
