// Stand-in for the Android platform: Android.OS (bundles, the main looper, handlers, build info, power).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> map = new Dictionary<string, object>();
        public Bundle() { }
        public Bundle(Bundle other) { if (other != null) foreach (var kv in other.map) map[kv.Key] = kv.Value; }

        public bool IsEmpty => map.Count == 0;
        public int Size() => map.Count;
        public ICollection<string> KeySet() => map.Keys.ToList();
        public bool ContainsKey(string key) => map.ContainsKey(key);
        public void Remove(string key) => map.Remove(key);
        public void Clear() => map.Clear();
        public void PutAll(Bundle bundle) { foreach (var kv in bundle.map) map[kv.Key] = kv.Value; }
        public Java.Lang.Object Get(string key) => map.TryGetValue(key, out var v) ? Java.Lang.Object.FromNet(v) : null;

        T Read<T>(string key, T fallback) => map.TryGetValue(key, out var v) && v is T t ? t : fallback;

        public void PutString(string key, string value) => map[key] = value;
        public string GetString(string key) => Read<string>(key, null);
        public string GetString(string key, string defaultValue) => Read(key, defaultValue);
        public void PutInt(string key, int value) => map[key] = value;
        public int GetInt(string key) => Read(key, 0);
        public int GetInt(string key, int defaultValue) => Read(key, defaultValue);
        public void PutLong(string key, long value) => map[key] = value;
        public long GetLong(string key) => Read(key, 0L);
        public long GetLong(string key, long defaultValue) => Read(key, defaultValue);
        public void PutBoolean(string key, bool value) => map[key] = value;
        public bool GetBoolean(string key) => Read(key, false);
        public bool GetBoolean(string key, bool defaultValue) => Read(key, defaultValue);
        public void PutDouble(string key, double value) => map[key] = value;
        public double GetDouble(string key) => Read(key, 0d);
        public double GetDouble(string key, double defaultValue) => Read(key, defaultValue);
        public void PutFloat(string key, float value) => map[key] = value;
        public float GetFloat(string key) => Read(key, 0f);
        public void PutStringArray(string key, string[] value) => map[key] = value;
        public string[] GetStringArray(string key) => Read<string[]>(key, null);
        public void PutStringArrayList(string key, IList<string> value) => map[key] = value;
        public IList<string> GetStringArrayList(string key) => Read<IList<string>>(key, null);
        public void PutByteArray(string key, byte[] value) => map[key] = value;
        public byte[] GetByteArray(string key) => Read<byte[]>(key, null);
        public void PutBundle(string key, Bundle value) => map[key] = value;
        public Bundle GetBundle(string key) => Read<Bundle>(key, null);
        public void PutSerializable(string key, Java.Lang.Object value) => map[key] = value;
        public void PutParcelable(string key, IParcelable value) => map[key] = value;
        public Java.Lang.Object GetParcelable(string key) => Read<Java.Lang.Object>(key, null);
        public override string ToString() => "Bundle[{" + string.Join(", ", map.Select(kv => kv.Key + "=" + kv.Value)) + "}]";
    }

    public interface IParcelable : Android.Runtime.IJavaObject { }

    public interface IBinder : Android.Runtime.IJavaObject { }

    public class Binder : Java.Lang.Object, IBinder { }

    /// <summary>A message loop on one thread. The main looper runs every lifecycle call, event and posted action,
    /// and is the SynchronizationContext of its thread, so an await begun there resumes there.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        static Looper main;
        [ThreadStatic] static Looper current;

        readonly object gate = new object();
        readonly LinkedList<(long Due, long Seq, Action Action, object Token)> queue = new LinkedList<(long, long, Action, object)>();
        long seq;
        bool quitting, running;
        long lastBusyTicks;

        Looper(Thread thread) { Thread = thread; }

        public Thread Thread { get; private set; }
        public static Looper MainLooper => main;
        public static Looper MyLooper() => current;
        public bool IsCurrentThread => current == this;

        public static void Prepare()
        {
            if (current != null) throw new Java.Lang.RuntimeException("Only one Looper may be created per thread");
            current = new Looper(Thread.CurrentThread);
        }

        public static void PrepareMainLooper()
        {
            Prepare();
            // Unlike Android, which throws when the main looper has already been prepared and does
            // not allow the main looper to quit, this stub sets main again and lets Quit end the
            // main loop.
            main = current;
        }

        /// <summary>Starts a thread with a prepared looper and returns the looper (the stand-in's way to make the main thread).</summary>
        public static Looper StartThread(string name, bool isMain)
        {
            Looper made = null;
            var ready = new ManualResetEventSlim();
            var t = new Thread(() =>
            {
                Prepare();
                made = current;
                if (isMain) main = current;
                SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(current));
                ready.Set();
                Loop();
            }) { IsBackground = true, Name = name };
            t.Start();
            ready.Wait();
            return made;
        }

        public static void Loop()
        {
            var me = current ?? throw new Java.Lang.RuntimeException("No Looper; Looper.prepare() wasn't called on this thread.");
            if (SynchronizationContext.Current == null) SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(me));
            me.Run();
        }

        void Run()
        {
            while (true)
            {
                Action next = null;
                lock (gate)
                {
                    while (next == null)
                    {
                        // QuitSafely ends the loop only once the queue is empty, so it also waits
                        // for and runs delayed actions, whereas Android drops messages that are
                        // not yet due.
                        if (quitting && (queue.Count == 0 || quitNow)) return;
                        var now = Environment.TickCount64;
                        if (queue.Count > 0 && queue.First.Value.Due <= now)
                        {
                            next = queue.First.Value.Action;
                            queue.RemoveFirst();
                            running = true;
                        }
                        else
                        {
                            int wait = queue.Count > 0 ? (int)Math.Max(1, queue.First.Value.Due - now) : Timeout.Infinite;
                            Monitor.Wait(gate, wait);
                        }
                    }
                }
                // An exception from an action is reported to the host and the loop keeps running,
                // whereas on Android it escapes Looper.loop and ends the thread.
                try { next(); }
                catch (System.Exception e) { Android.Runtime.HostDevice.ReportCrash(e); }
                finally
                {
                    lock (gate) { running = false; lastBusyTicks = Environment.TickCount64; Monitor.PulseAll(gate); }
                }
            }
        }

        bool quitNow;
        public void Quit() { lock (gate) { quitting = true; quitNow = true; Monitor.PulseAll(gate); } }
        public void QuitSafely() { lock (gate) { quitting = true; Monitor.PulseAll(gate); } }

        internal bool Enqueue(Action action, long delayMs, object token)
        {
            lock (gate)
            {
                if (quitting) return false;
                var due = Environment.TickCount64 + Math.Max(0, delayMs);
                var item = (due, seq++, action, token);
                var node = queue.First;
                while (node != null && node.Value.Due <= due) node = node.Next;
                if (node == null) queue.AddLast(item); else queue.AddBefore(node, item);
                Monitor.PulseAll(gate);
                return true;
            }
        }

        internal void RemoveWhere(Func<Action, object, bool> match)
        {
            lock (gate)
            {
                for (var node = queue.First; node != null;)
                {
                    var next = node.Next;
                    if (match(node.Value.Action, node.Value.Token)) queue.Remove(node);
                    node = next;
                }
            }
        }

        public void Post(Action action) => Enqueue(action, 0, null);

        /// <summary>Runs the action on this looper's thread and waits for it (directly when already there).</summary>
        public T Invoke<T>(Func<T> func)
        {
            if (IsCurrentThread) return func();
            T result = default;
            System.Exception error = null;
            using var done = new ManualResetEventSlim();
            Post(() => { try { result = func(); } catch (System.Exception e) { error = e; } finally { done.Set(); } });
            done.Wait();
            if (error != null) throw new AggregateException(error);
            return result;
        }

        public void Invoke(Action action) => Invoke(() => { action(); return 0; });

        /// <summary>Waits until nothing is due or running and nothing has run for settleMs (or maxMs passed).
        /// Returns false on timeout.</summary>
        public bool WaitIdle(int settleMs, int maxMs)
        {
            var end = Environment.TickCount64 + maxMs;
            lock (gate)
            {
                while (true)
                {
                    var now = Environment.TickCount64;
                    bool dueWork = running || (queue.Count > 0 && queue.First.Value.Due <= now + settleMs);
                    if (!dueWork && now - lastBusyTicks >= settleMs) return true;
                    if (now >= end) return false;
                    Monitor.Wait(gate, (int)Math.Min(Math.Max(1, settleMs), Math.Max(1, end - now)));
                }
            }
        }
    }

    public sealed class LooperSynchronizationContext : SynchronizationContext
    {
        readonly Looper looper;
        public LooperSynchronizationContext(Looper looper) { this.looper = looper; }
        public override void Post(SendOrPostCallback d, object state) => looper.Post(() => d(state));
        public override void Send(SendOrPostCallback d, object state) => looper.Invoke(() => d(state));
        public override SynchronizationContext CreateCopy() => this;
    }

    public class Message : Java.Lang.Object
    {
        public int What;
        public Java.Lang.Object Obj;
    }

    public class Handler : Java.Lang.Object
    {
        readonly Action<Message> handleMessage;
        public Handler() : this(Looper.MyLooper()) { }
        public Handler(Looper looper) { Looper = looper ?? throw new Java.Lang.RuntimeException("Can't create handler inside thread that has not called Looper.prepare()"); }
        public Handler(Looper looper, Action<Message> handler) : this(looper) { handleMessage = handler; }
        public Handler(Action<Message> handler) : this() { handleMessage = handler; }

        public Looper Looper { get; }
        public bool Post(Action action) => Looper.Enqueue(action, 0, this);
        public bool Post(Java.Lang.IRunnable r) => Looper.Enqueue(r.Run, 0, r);
        public bool PostDelayed(Action action, long delayMillis) => Looper.Enqueue(action, delayMillis, this);
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) => Looper.Enqueue(r.Run, delayMillis, r);
        /// <summary>
        /// Matches posts from every handler on the same looper, while Android removes only those
        /// posted through this handler.
        /// </summary>
        public void RemoveCallbacks(Action action) => Looper.RemoveWhere((a, t) => a == action);
        /// <summary>
        /// Matches the runnable whichever handler on the looper posted it, while Android removes
        /// only posts made through this handler.
        /// </summary>
        public void RemoveCallbacks(Java.Lang.IRunnable r) => Looper.RemoveWhere((a, t) => t == r);
        /// <summary>
        /// With a null token this also removes runnables posted through any other handler on the
        /// looper; with a token it compares the stored handler or runnable rather than Message.Obj,
        /// which is what Android compares.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) => Looper.RemoveWhere((a, t) => token == null ? t == this || t is Java.Lang.IRunnable : t == token);
        public bool SendMessage(Message msg) => Looper.Enqueue(() => HandleMessage(msg), 0, this);
        public bool SendEmptyMessage(int what) => SendMessage(new Message { What = what });
        public virtual void HandleMessage(Message msg) => handleMessage?.Invoke(msg);
    }

    public class HandlerThread : Java.Lang.Object
    {
        Looper looper;
        public HandlerThread(string name) { Name = name; }
        public string Name { get; }
        public Looper Looper => looper;
        public void Start() { looper = Looper.StartThread(Name, false); }
        public bool QuitSafely() { looper?.QuitSafely(); return looper != null; }
        public bool Quit() { looper?.Quit(); return looper != null; }
        public void Join() => looper?.Thread.Join();
        public void Join(long millis) => looper?.Thread.Join((int)millis);
    }

    public enum BuildVersionCodes
    {
        Base = 1, IceCreamSandwich = 14, JellyBean = 16, Kitkat = 19, Lollipop = 21, M = 23, N = 24,
        O = 26, OMr1 = 27, P = 28, Q = 29, R = 30, S = 31, SV2 = 32, Tiramisu = 33, UpsideDownCake = 34,
    }

    /// <summary>The device the host plays: an Android 13 (API 33) phone.</summary>
    public static class Build
    {
        public static string Manufacturer => "AndroidHost";
        public static string Model => "AndroidHost device";
        public static string Brand => "AndroidHost";
        public static string Device => "host";
        public static string Product => "host";
        public static string Serial => "unknown";
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
            public static string Release => "13";
            public static int Sdk => (int)SdkInt;
        }
    }

    [Flags]
    public enum WakeLockFlags { Partial = 1, ScreenDim = 6, ScreenBright = 10, Full = 26, AcquireCausesWakeup = 0x10000000, OnAfterRelease = 0x20000000 }

    public class PowerManager : Java.Lang.Object
    {
        internal PowerManager() { }
        public WakeLock NewWakeLock(WakeLockFlags levelAndFlags, string tag) => new WakeLock(levelAndFlags, tag);
        /// <summary>
        /// Both answers are fixed at true here, while Android reports the screen state and the
        /// package's battery optimization setting.
        /// </summary>
        public bool IsInteractive => true;
        public bool IsIgnoringBatteryOptimizations(string packageName) => true;

        /// <summary>Only records its state: the host shows which wake locks are held.</summary>
        public class WakeLock : Java.Lang.Object
        {
            int count;
            bool referenceCounted = true;
            internal WakeLock(WakeLockFlags flags, string tag) { Flags = flags; Tag = tag; }
            public WakeLockFlags Flags { get; }
            public string Tag { get; }
            public bool IsHeld => count > 0;
            public void SetReferenceCounted(bool value) => referenceCounted = value;
            public void Acquire() { count = referenceCounted ? count + 1 : 1; Android.Runtime.HostDevice.WakeLockChanged(this); }
            /// <summary>
            /// The timeout is ignored, so the lock stays held until Release, whereas Android
            /// releases it when the timeout passes.
            /// </summary>
            public void Acquire(long timeout) => Acquire();
            public void Release()
            {
                if (count == 0) throw new Java.Lang.RuntimeException("WakeLock under-locked " + Tag);
                count = referenceCounted ? count - 1 : 0;
                Android.Runtime.HostDevice.WakeLockChanged(this);
            }
        }
    }
}
