// Stand-in for the Android platform: java.lang as bound by Xamarin.Android.
using System;
using System.Collections.Generic;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
        IntPtr Handle { get; }
    }
}

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject
    {
        static long nextHandle;
        IntPtr handle;

        /// <summary>
        /// Handles are only increasing counters with no Java peer behind them, and JNI is never
        /// involved.
        /// </summary>
        public Object() { handle = new IntPtr(System.Threading.Interlocked.Increment(ref nextHandle)); }
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { this.handle = handle == IntPtr.Zero ? new IntPtr(System.Threading.Interlocked.Increment(ref nextHandle)) : handle; }

        public IntPtr Handle => handle;
        public Class Class => Class.FromType(GetType());

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        /// <summary>
        /// Releases nothing, unlike Xamarin.Android, where disposing frees the object's JNI
        /// reference.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }

        public static implicit operator Object(string value) => value == null ? null : new BoxedValue(value);
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(long value) => new Long(value);
        public static implicit operator Object(bool value) => new BoxedValue(value);
        public static implicit operator Object(double value) => new BoxedValue(value);
        public static implicit operator Object(float value) => new BoxedValue(value);

        public static explicit operator int(Object value) => Convert.ToInt32(value.ToNetObject(), System.Globalization.CultureInfo.InvariantCulture);
        public static explicit operator long(Object value) => Convert.ToInt64(value.ToNetObject(), System.Globalization.CultureInfo.InvariantCulture);
        public static explicit operator bool(Object value) => (bool)value.ToNetObject();
        public static explicit operator double(Object value) => Convert.ToDouble(value.ToNetObject(), System.Globalization.CultureInfo.InvariantCulture);
        public static explicit operator string(Object value) => value?.ToString();

        /// <summary>The .NET value a boxed Java value stands for (strings, numbers); the object itself otherwise.</summary>
        public virtual object ToNetObject() => this;

        public static Object FromNet(object value)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return o;
                case int i: return new Integer(i);
                case long l: return new Long(l);
                default: return new BoxedValue(value);
            }
        }
    }

    /// <summary>A .NET value wrapped as a Java object (java.lang.String, Boolean, Double, ...).</summary>
    public sealed class BoxedValue : Object, ICharSequence
    {
        public BoxedValue(object value) { Value = value; }
        public object Value { get; }
        public override object ToNetObject() => Value;
        /// <summary>
        /// Gives .NET text, so true becomes True and 1.0 becomes 1, where Java's toString gives
        /// true and 1.0.
        /// </summary>
        public override string ToString() => Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is BoxedValue b ? Equals(Value, b.Value) : Equals(Value, obj);
        public override int GetHashCode() => Value?.GetHashCode() ?? 0;
        public int Length() => ToString().Length;
        public char CharAt(int index) => ToString()[index];
    }

    public interface ICharSequence : Android.Runtime.IJavaObject
    {
        int Length();
        char CharAt(int index);
        string ToString();
    }

    public sealed class Class : Object
    {
        static readonly Dictionary<Type, Class> classes = new Dictionary<Type, Class>();
        Class(Type type) { Type = type; }
        public Type Type { get; }
        public string Name => Type.FullName;
        public string SimpleName => Type.Name;
        public static Class FromType(Type type)
        {
            lock (classes)
            {
                if (!classes.TryGetValue(type, out var c)) classes[type] = c = new Class(type);
                return c;
            }
        }
        public bool IsInstance(Object o) => o != null && Type.IsInstanceOfType(o);
        public override string ToString() => "class " + Type.FullName;
    }

    public class Throwable : System.Exception, Android.Runtime.IJavaObject
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
        /// <summary>
        /// Always zero here, unlike Xamarin.Android, where a Throwable has its own JNI handle.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;
        public void Dispose() { }
        public virtual string LocalizedMessage => Message;
    }

    public class Exception : Throwable
    {
        public Exception() { }
        public Exception(string message) : base(message) { }
        public Exception(string message, System.Exception inner) : base(message, inner) { }
    }

    public class RuntimeException : Exception
    {
        public RuntimeException() { }
        public RuntimeException(string message) : base(message) { }
    }

    public class IllegalStateException : RuntimeException
    {
        public IllegalStateException() { }
        public IllegalStateException(string message) : base(message) { }
    }

    public abstract class Number : Object
    {
        public abstract int IntValue();
        public abstract long LongValue();
        public virtual double DoubleValue() => LongValue();
        public virtual float FloatValue() => LongValue();
    }

    public sealed class Integer : Number
    {
        readonly int value;
        public Integer(int value) { this.value = value; }
        public static Integer ValueOf(int value) => new Integer(value);
        public override int IntValue() => value;
        public override long LongValue() => value;
        public override object ToNetObject() => value;
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Integer i && i.value == value;
        public override int GetHashCode() => value;
    }

    public sealed class Long : Number
    {
        readonly long value;
        public Long(long value) { this.value = value; }
        public static Long ValueOf(long value) => new Long(value);
        public static int Signum(long value) => Math.Sign(value);
        public override int IntValue() => (int)value;
        public override long LongValue() => value;
        public override object ToNetObject() => value;
        public override string ToString() => value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        public override bool Equals(object obj) => obj is Long l && l.value == value;
        public override int GetHashCode() => value.GetHashCode();
    }

    public interface IRunnable : Android.Runtime.IJavaObject
    {
        void Run();
    }

    public sealed class Runnable : Object, IRunnable
    {
        readonly Action action;
        public Runnable(Action action) { this.action = action; }
        public void Run() => action?.Invoke();
    }

    /// <summary>java.lang.Runtime: Exec starts a process stand-in that runs nothing (there is no shell or logcat here).</summary>
    public sealed class Runtime : Object
    {
        static readonly Runtime runtime = new Runtime();
        Runtime() { }
        public static Runtime GetRuntime() => runtime;
        public Process Exec(string command) => new Process(new[] { command });
        public Process Exec(string[] cmdarray) => new Process(cmdarray);
        public int AvailableProcessors() => System.Environment.ProcessorCount;
        /// <summary>
        /// Built from the GC's total available memory, so TotalMemory and MaxMemory give the same
        /// number, while Java's totalMemory is the current heap size and maxMemory its limit.
        /// </summary>
        public long FreeMemory() => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes - GC.GetTotalMemory(false);
        public long TotalMemory() => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
        public long MaxMemory() => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
    }

    /// <summary>A process that was asked for and does nothing: no output, exit value 0.</summary>
    public class Process : Object
    {
        internal Process(string[] command)
        {
            Command = command;
            Android.Runtime.HostDevice.Record("exec: " + string.Join(" ", command));
        }
        public string[] Command { get; }
        public System.IO.Stream InputStream { get; } = new System.IO.MemoryStream();
        public System.IO.Stream ErrorStream { get; } = new System.IO.MemoryStream();
        public System.IO.Stream OutputStream { get; } = System.IO.Stream.Null;
        public int WaitFor() => 0;
        public int ExitValue() => 0;
        public void Destroy() { }
        public override string ToString() => "Process[" + string.Join(" ", Command) + "]";
    }
}
