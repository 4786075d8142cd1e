// Stand-in for the Android platform: java.io, java.util, java.nio as bound by Xamarin.Android.
using System;
using System.IO;

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string pathname) { Path = pathname; }
        public File(string parent, string child) { Path = System.IO.Path.Combine(parent ?? "", child); }
        public File(File parent, string child) : this(parent?.Path, child) { }

        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        /// <summary>
        /// Symbolic links are not resolved here, unlike Java's getCanonicalPath.
        /// </summary>
        public string CanonicalPath => AbsolutePath;
        public string Name => System.IO.Path.GetFileName(Path.TrimEnd('/'));
        public string Parent => System.IO.Path.GetDirectoryName(AbsolutePath);
        public File ParentFile => Parent == null ? null : new File(Parent);
        public File AbsoluteFile => new File(AbsolutePath);
        public bool IsDirectory => Directory.Exists(Path);
        public bool IsFile => System.IO.File.Exists(Path);
        public bool Exists() => IsDirectory || IsFile;
        public bool Mkdirs() { if (IsDirectory) return false; Directory.CreateDirectory(Path); return true; }
        /// <summary>
        /// Also creates missing parents, unlike Java's mkdir.
        /// </summary>
        public bool Mkdir() => Mkdirs();
        public long Length() => IsFile ? new FileInfo(Path).Length : 0;
        public long LastModified() => Exists() ? new DateTimeOffset(System.IO.File.GetLastWriteTimeUtc(Path)).ToUnixTimeMilliseconds() : 0;
        public bool Delete()
        {
            if (IsFile) { System.IO.File.Delete(Path); return true; }
            if (IsDirectory && Directory.GetFileSystemEntries(Path).Length == 0) { Directory.Delete(Path); return true; }
            return false;
        }
        public bool CreateNewFile()
        {
            if (Exists()) return false;
            System.IO.File.WriteAllBytes(Path, Array.Empty<byte>());
            return true;
        }
        /// <summary>
        /// Directories give false here, while Java's renameTo can rename them.
        /// </summary>
        public bool RenameTo(File dest) { if (!IsFile) return false; System.IO.File.Move(Path, dest.Path, true); return true; }
        public File[] ListFiles() => IsDirectory ? Array.ConvertAll(Directory.GetFileSystemEntries(Path), p => new File(p)) : null;
        public string[] List() => IsDirectory ? Array.ConvertAll(Directory.GetFileSystemEntries(Path), System.IO.Path.GetFileName) : null;
        public override string ToString() => Path;
        public override bool Equals(object obj) => obj is File f && f.AbsolutePath == AbsolutePath;
        public override int GetHashCode() => AbsolutePath.GetHashCode();
    }

    public class IOException : Java.Lang.Exception
    {
        public IOException() { }
        public IOException(string message) : base(message) { }
    }
}

namespace Java.Util
{
    public interface IComparator : Android.Runtime.IJavaObject
    {
        int Compare(Java.Lang.Object lhs, Java.Lang.Object rhs);
    }
}

namespace Java.Util.Concurrent
{
    public enum TimeUnit { Nanoseconds, Microseconds, Milliseconds, Seconds, Minutes, Hours, Days }

    public class Semaphore : Java.Lang.Object
    {
        readonly System.Threading.SemaphoreSlim semaphore;
        public Semaphore(int permits) { semaphore = new System.Threading.SemaphoreSlim(permits); }
        public void Acquire() => semaphore.Wait();
        public bool TryAcquire() => semaphore.Wait(0);
        public bool TryAcquire(long timeout, TimeUnit unit)
        {
            // Hours and Days fall to the default and count as milliseconds, unlike Java.
            var ms = unit switch { TimeUnit.Seconds => timeout * 1000, TimeUnit.Minutes => timeout * 60000, TimeUnit.Microseconds => timeout / 1000, TimeUnit.Nanoseconds => timeout / 1000000, _ => timeout };
            return semaphore.Wait(TimeSpan.FromMilliseconds(ms));
        }
        public void Release() => semaphore.Release();
        public int AvailablePermits() => semaphore.CurrentCount;
    }
}

namespace Java.Nio
{
    public class ByteBuffer : Java.Lang.Object
    {
        readonly byte[] data;
        ByteBuffer(byte[] data) { this.data = data; }
        public static ByteBuffer Wrap(byte[] array) => new ByteBuffer(array);
        public static ByteBuffer Allocate(int capacity) => new ByteBuffer(new byte[capacity]);
        /// <summary>
        /// No position is kept: Remaining is always the array length, and Get never advances or
        /// throws BufferUnderflowException, as Java's ByteBuffer does.
        /// </summary>
        public int Remaining() => data.Length;
        public ByteBuffer Get(byte[] dst) { Array.Copy(data, dst, Math.Min(dst.Length, data.Length)); return this; }
    }
}
