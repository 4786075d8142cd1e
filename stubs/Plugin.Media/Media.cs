// Stand-in for Xam.Plugin.Media: taking a photo copies the picture in front of the host's camera (HOME/camera/) into the app's pictures folder.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Android.Runtime;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        static readonly Lazy<IMedia> implementation = new Lazy<IMedia>(() => new MediaImplementation());
        public static bool IsSupported => true;
        public static IMedia Current => implementation.Value;
    }

    internal sealed class MediaImplementation : IMedia
    {
        public Task<bool> Initialize() => Task.FromResult(true);
        /// <summary>
        /// Camera availability and photo support are fixed true here, where the plugin checks the
        /// device.
        /// </summary>
        public bool IsCameraAvailable => true;
        public bool IsTakePhotoSupported => true;
        public bool IsPickPhotoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default)
        {
            var picture = HostDevice.Camera.NextPicture();
            if (picture == null) { HostDevice.Record("camera: no picture in " + HostDevice.Camera.Folder + " (cancelled)"); return Task.FromResult<MediaFile>(null); }
            var dir = Path.Combine(HostDevice.Home, "external/files/Pictures", options?.Directory ?? "");
            Directory.CreateDirectory(dir);
            var name = options?.Name ?? "IMG_" + DateTime.Now.ToString("yyyyMMdd_HHmmss") + Path.GetExtension(picture);
            var target = Path.Combine(dir, name);
            // The picture is copied unchanged, and the size, compression, cropping, rotation,
            // camera and album options are ignored, where the plugin resizes and compresses the
            // photo; AlbumPath stays null.
            File.Copy(picture, target, true);
            File.SetLastWriteTime(target, DateTime.Now);
            HostDevice.Record("camera: picture taken to " + target);
            return Task.FromResult(new MediaFile(target, () => File.OpenRead(target)));
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default)
        {
            // Picking takes the next camera picture and returns it in place, with no copy, where
            // the plugin opens a gallery picker.
            var picture = HostDevice.Camera.NextPicture();
            return Task.FromResult(picture == null ? null : new MediaFile(picture, () => File.OpenRead(picture)));
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsTakePhotoSupported { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options, CancellationToken token = default);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null, CancellationToken token = default);
    }

    public enum CameraDevice { Rear, Front }
    public enum PhotoSize { Small, Medium, Large, Full, Custom, MaxWidthHeight }

    public class StoreMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
    }

    public class StoreCameraMediaOptions : StoreMediaOptions
    {
        public CameraDevice DefaultCamera { get; set; }
        public bool SaveToAlbum { get; set; }
        public bool AllowCropping { get; set; }
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CustomPhotoSize { get; set; } = 100;
        public int CompressionQuality { get; set; } = 100;
        public int? MaxWidthHeight { get; set; }
        public bool RotateImage { get; set; } = true;
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CustomPhotoSize { get; set; } = 100;
        public int CompressionQuality { get; set; } = 100;
    }

    public sealed class MediaFile : IDisposable
    {
        Func<Stream> streamGetter;
        public MediaFile(string path, Func<Stream> streamGetter, string albumPath = null) { Path = path; AlbumPath = albumPath; this.streamGetter = streamGetter; }
        public string Path { get; }
        public string AlbumPath { get; }
        public Stream GetStream() => (streamGetter ?? throw new ObjectDisposedException(nameof(MediaFile)))();
        /// <summary>
        /// No rotation is applied here, where the plugin turns the image by its orientation data.
        /// </summary>
        public Stream GetStreamWithImageRotatedForExternalStorage() => GetStream();
        public void Dispose() => streamGetter = null;
    }
}
