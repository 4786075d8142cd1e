// Stand-in for the Android platform: Android.Media (EXIF, audio attributes, ringtones) and Android.Locations (the position the host sets).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Runtime;

namespace Android.Media
{
    public enum Orientation { Undefined = 0, Normal = 1, FlipHorizontal = 2, Rotate180 = 3, FlipVertical = 4, Transpose = 5, Rotate90 = 6, Transverse = 7, Rotate270 = 8 }

    /// <summary>Reads the EXIF orientation tag of a JPEG file.</summary>
    public class ExifInterface : Java.Lang.Object
    {
        public const string TagOrientation = "Orientation";
        readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        /// <summary>
        /// Only the Orientation tag is read from the first EXIF block. Every other tag reads as
        /// null or as the caller's default.
        /// </summary>
        public ExifInterface(string filename)
        {
            var d = File.ReadAllBytes(filename);
            int i = 2;
            while (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8 && i + 4 < d.Length && d[i] == 0xFF)
            {
                int marker = d[i + 1], len = d[i + 2] << 8 | d[i + 3];
                if (marker == 0xE1 && i + 10 < d.Length && d[i + 4] == 'E' && d[i + 5] == 'x' && d[i + 6] == 'i' && d[i + 7] == 'f') { ReadTiff(d, i + 10); break; }
                if (marker == 0xDA) break;
                i += 2 + len;
            }
        }

        void ReadTiff(byte[] d, int t)
        {
            bool le = d[t] == 'I';
            int U16(int p) => le ? d[p] | d[p + 1] << 8 : d[p] << 8 | d[p + 1];
            int U32(int p) => le ? d[p] | d[p + 1] << 8 | d[p + 2] << 16 | d[p + 3] << 24 : d[p] << 24 | d[p + 1] << 16 | d[p + 2] << 8 | d[p + 3];
            int ifd = t + U32(t + 4);
            if (ifd + 2 > d.Length) return;
            int n = U16(ifd);
            for (int k = 0; k < n && ifd + 2 + k * 12 + 12 <= d.Length; k++)
            {
                int e = ifd + 2 + k * 12;
                if (U16(e) == 0x0112) ints[TagOrientation] = U16(e + 8);
            }
        }

        public int GetAttributeInt(string tag, int defaultValue) => ints.TryGetValue(tag, out var v) ? v : defaultValue;
        public string GetAttribute(string tag) => ints.TryGetValue(tag, out var v) ? v.ToString() : null;
    }

    public enum AudioContentType { Unknown = 0, Speech = 1, Music = 2, Movie = 3, Sonification = 4 }
    public enum AudioUsageKind { Unknown = 0, Media = 1, Alarm = 4, Notification = 5, NotificationRingtone = 6, NotificationEvent = 10 }

    public class AudioAttributes : Java.Lang.Object
    {
        public AudioContentType ContentType { get; private set; }
        public AudioUsageKind Usage { get; private set; }

        public class Builder : Java.Lang.Object
        {
            readonly AudioAttributes a = new AudioAttributes();
            public Builder SetContentType(AudioContentType contentType) { a.ContentType = contentType; return this; }
            public Builder SetUsage(AudioUsageKind usage) { a.Usage = usage; return this; }
            public AudioAttributes Build() => a;
        }
    }

    public class AudioManager : Java.Lang.Object
    {
        internal AudioManager() { }
        /// <summary>
        /// These volumes are fixed at 7 and 15 for every stream type, whatever the ringer mode.
        /// </summary>
        public int GetStreamVolume(int streamType) => 7;
        public int GetStreamMaxVolume(int streamType) => 15;
        public RingerMode RingerMode { get; set; } = RingerMode.Normal;
    }

    public enum RingerMode { Silent = 0, Vibrate = 1, Normal = 2 }

    public enum RingtoneType { Ringtone = 1, Notification = 2, Alarm = 4, All = 7 }

    public static class RingtoneManager
    {
        /// <summary>
        /// The path is the enum name in lower case, so Notification gives ".../notification" and
        /// Alarm ".../alarm". Android's defaults are ".../notification_sound" and
        /// ".../alarm_alert".
        /// </summary>
        public static Android.Net.Uri GetDefaultUri(RingtoneType type) => Android.Net.Uri.Parse("content://settings/system/" + type.ToString().ToLowerInvariant());
        public static Ringtone GetRingtone(Context context, Android.Net.Uri uri) => new Ringtone(uri);
    }

    /// <summary>A sound: there is no speaker here, so playing is only recorded (the host shows it).</summary>
    public class Ringtone : Java.Lang.Object
    {
        internal Ringtone(Android.Net.Uri uri) { Uri = uri; }
        public Android.Net.Uri Uri { get; }
        public bool IsPlaying { get; private set; }
        public bool Looping { get; set; }
        public AudioAttributes AudioAttributes { get; set; }
        public void Play() { IsPlaying = true; HostDevice.Record("sound: playing " + Uri); }
        public void Stop() { if (IsPlaying) HostDevice.Record("sound: stopped " + Uri); IsPlaying = false; }
    }
}

namespace Android.Media.Effect
{
    public class EffectContext : Java.Lang.Object { }
}

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        public Location(string provider) { Provider = provider; }
        public string Provider { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public float Accuracy { get; set; }
        public float Bearing { get; set; }
        public float Speed { get; set; }
        public long Time { get; set; }
        /// <summary>
        /// These flags do not track the setters: accuracy always counts as present, speed and
        /// bearing never do, and altitude counts only when it is nonzero.
        /// </summary>
        public bool HasAccuracy => true;
        public bool HasAltitude => Altitude != 0;
        public bool HasSpeed => false;
        public bool HasBearing => false;
        public bool IsFromMockProvider => false;

        /// <summary>Great-circle distance in metres.</summary>
        public float DistanceTo(Location dest)
        {
            // This uses the haversine formula on a sphere of that mean radius. Android measures on
            // the WGS84 ellipsoid, so long distances differ slightly.
            const double r = 6371008.8;
            double p1 = Latitude * Math.PI / 180, p2 = dest.Latitude * Math.PI / 180;
            double dp = p2 - p1, dl = (dest.Longitude - Longitude) * Math.PI / 180;
            double a = Math.Sin(dp / 2) * Math.Sin(dp / 2) + Math.Cos(p1) * Math.Cos(p2) * Math.Sin(dl / 2) * Math.Sin(dl / 2);
            return (float)(r * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
        }
    }

    public interface ILocationListener : IJavaObject
    {
        void OnLocationChanged(Location location);
        void OnProviderDisabled(string provider);
        void OnProviderEnabled(string provider);
        void OnStatusChanged(string provider, Availability status, Android.OS.Bundle extras);
    }

    public enum Availability { OutOfService = 0, TemporarilyUnavailable = 1, Available = 2 }

    /// <summary>The device's position is the one the host sets ("location LAT LON"); listeners hear of each change.</summary>
    public class LocationManager : Java.Lang.Object
    {
        public const string GpsProvider = "gps";
        public const string NetworkProvider = "network";
        public const string PassiveProvider = "passive";
        public const string FusedProvider = "fused";
        static Location current;
        static readonly List<ILocationListener> listeners = new List<ILocationListener>();

        internal LocationManager() { }
        internal static void Reset() { current = null; lock (listeners) listeners.Clear(); }

        /// <summary>The host sets the position (the stand-in's way in; on a phone the GPS does it).</summary>
        public static void SetDeviceLocation(double latitude, double longitude)
        {
            current = new Location(GpsProvider) { Latitude = latitude, Longitude = longitude, Accuracy = 5, Time = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() };
            ILocationListener[] ls;
            lock (listeners) ls = listeners.ToArray();
            var at = current;
            if (ls.Length > 0) HostDevice.Post(() => { foreach (var l in ls) l.OnLocationChanged(at); });
        }

        public static Location DeviceLocation => current;
        /// <summary>
        /// Every provider reports as enabled and location is always on, with no permission or
        /// settings check.
        /// </summary>
        public bool IsLocationEnabled => true;
        public bool IsProviderEnabled(string provider) => true;
        public IList<string> AllProviders => new List<string> { GpsProvider, NetworkProvider, PassiveProvider };
        public IList<string> GetProviders(bool enabledOnly) => AllProviders;
        public Location GetLastKnownLocation(string provider) => current == null ? null : new Location(provider) { Latitude = current.Latitude, Longitude = current.Longitude, Accuracy = current.Accuracy, Time = current.Time };
        public void RequestLocationUpdates(string provider, long minTimeMs, float minDistanceM, ILocationListener listener)
        {
            // The minimum time and distance are ignored, so every position the host sets reaches
            // each listener.
            lock (listeners) if (!listeners.Contains(listener)) listeners.Add(listener);
            var at = current;
            if (at != null) HostDevice.Post(() => listener.OnLocationChanged(at));
        }
        public void RemoveUpdates(ILocationListener listener) { lock (listeners) listeners.Remove(listener); }
    }

    public class Address : Java.Lang.Object
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Locality { get; set; }
        public string GetAddressLine(int index) => null;
    }

    /// <summary>No geocoding service is reachable here: lookups find nothing.</summary>
    public class Geocoder : Java.Lang.Object
    {
        public Geocoder(Context context) { }
        public static bool IsPresent => false;
        public IList<Address> GetFromLocation(double latitude, double longitude, int maxResults) => new List<Address>();
        public IList<Address> GetFromLocationName(string locationName, int maxResults) => new List<Address>();
    }
}
