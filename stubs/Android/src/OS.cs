// Stand-in for Android.OS (Mono.Android): Bundle, Parcel, Build, Environment, Vibrator, and the main Looper: the one UI thread, whose SynchronizationContext brings awaits back to it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.Runtime;

namespace Android.OS
{
    internal sealed class Looper : Java.Lang.Object
    {
        readonly object gate = new object();
        readonly List<Message> queue = new List<Message>();
        long sequence;
        int pendingOperations;
        bool running;
        DateTime lastWork = DateTime.UtcNow;
        Thread thread;

        public static Looper MainLooper { get; private set; }

        internal bool IsCurrentThread
        {
            get { return Thread.CurrentThread == thread; }
        }

        // Starts the one UI thread: it runs posted work in order, with a SynchronizationContext that brings awaits back to it.
        internal static void StartMain()
        {
            var looper = new Looper();
            // Pool threads already busy before the app starts (a test runner's own) are not the app's work.
            ThreadPool.GetMaxThreads(out int maxWorkers, out int maxIo);
            ThreadPool.GetAvailableThreads(out int workers, out int io);
            baseline = maxWorkers - workers;
            var started = new ManualResetEventSlim();
            looper.thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new UiSynchronizationContext(looper));
                started.Set();
                looper.Loop();
            });
            looper.thread.IsBackground = true;
            looper.thread.Name = "main";
            looper.thread.Start();
            started.Wait();
            MainLooper = looper;
        }

        // work false: the action only looks (the device host reading the screen), so it does not count as the app's work for WaitForIdle.
        internal void Post(Action action, long delayMillis = 0, bool work = true)
        {
            lock (gate)
            {
                var message = new Message { Due = DateTime.UtcNow.AddMilliseconds(delayMillis), Sequence = sequence++, Action = action, Work = work };
                int index = queue.FindIndex(m => m.Due > message.Due);
                queue.Insert(index < 0 ? queue.Count : index, message);
                Monitor.PulseAll(gate);
            }
        }

        // Runs the action on this thread and waits for it; an exception it throws is thrown to the caller.
        internal T Invoke<T>(Func<T> func, bool work = true)
        {
            if (IsCurrentThread)
                return func();
            T result = default(T);
            Exception error = null;
            var done = new ManualResetEventSlim();
            Post(() =>
            {
                try
                {
                    result = func();
                }
                catch (Exception e)
                {
                    error = e;
                }
                done.Set();
            }, 0, work);
            done.Wait();
            if (error != null)
                throw new TargetInvocationException(error);
            return result;
        }

        void Loop()
        {
            while (true)
            {
                Message next;
                lock (gate)
                {
                    while (queue.Count == 0 || queue[0].Due > DateTime.UtcNow)
                    {
                        TimeSpan wait = queue.Count == 0 ? TimeSpan.FromHours(1) : queue[0].Due - DateTime.UtcNow;
                        if (wait > TimeSpan.Zero)
                            Monitor.Wait(gate, wait);
                    }
                    next = queue[0];
                    queue.RemoveAt(0);
                    running = true;
                }
                try
                {
                    next.Action();
                }
                catch (Exception e)
                {
                    AndroidEnvironment.Raise(e);
                }
                lock (gate)
                {
                    running = false;
                    if (next.Work)
                        lastWork = DateTime.UtcNow;
                    Monitor.PulseAll(gate);
                }
            }
        }

        // Idle: nothing queued or due soon, no thread-pool work running, and no async method started on this
        // thread still waiting - or, when one still waits (for a dialog's answer, say), nothing has happened for quietMillis.
        internal bool WaitForIdle(int timeoutMillis, int quietMillis)
        {
            DateTime end = DateTime.UtcNow.AddMilliseconds(timeoutMillis);
            while (DateTime.UtcNow < end)
            {
                lock (gate)
                {
                    DateTime now = DateTime.UtcNow;
                    bool queued = running || queue.Count > 0 && queue[0].Due <= now.AddMilliseconds(quietMillis);
                    if (!queued && !ThreadPoolBusy())
                    {
                        if (Volatile.Read(ref pendingOperations) == 0 || now - lastWork >= TimeSpan.FromMilliseconds(quietMillis))
                            return true;
                    }
                    Monitor.Wait(gate, 50);
                }
            }
            return false;
        }

        void MarkWork()
        {
            lock (gate)
            {
                lastWork = DateTime.UtcNow;
            }
        }

        static int baseline;

        static bool ThreadPoolBusy()
        {
            ThreadPool.GetMaxThreads(out int maxWorkers, out int maxIo);
            ThreadPool.GetAvailableThreads(out int workers, out int io);
            // The caller of WaitForIdle may itself be a pool thread.
            int self = Thread.CurrentThread.IsThreadPoolThread ? 1 : 0;
            return ThreadPool.PendingWorkItemCount > 0 || maxWorkers - workers > Math.Max(self, baseline);
        }

        class Message
        {
            public DateTime Due;
            public long Sequence;
            public Action Action;
            public bool Work;
        }

        sealed class UiSynchronizationContext : SynchronizationContext
        {
            readonly Looper looper;

            public UiSynchronizationContext(Looper looper)
            {
                this.looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                looper.Post(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                looper.Invoke<object>(() =>
                {
                    d(state);
                    return null;
                });
            }

            public override void OperationStarted()
            {
                Interlocked.Increment(ref looper.pendingOperations);
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref looper.pendingOperations);
                looper.MarkWork();
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }
    }

    public class ParcelFileDescriptor : Java.Lang.Object
    {
        internal ParcelFileDescriptor(string path)
        {
            FileDescriptor = new Java.IO.FileDescriptor(path);
        }

        public Java.IO.FileDescriptor FileDescriptor { get; }
    }

    public interface IParcelable
    {
        int DescribeContents();
        void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);
    }

    public interface IParcelableCreator
    {
        Java.Lang.Object CreateFromParcel(Parcel source);
        Java.Lang.Object[] NewArray(int size);
    }

    [Flags]
    public enum ParcelableWriteFlags
    {
        None = 0,
        ReturnValue = 1
    }

    public sealed class Parcel : Java.Lang.Object
    {
        /// <summary>
        /// Each value keeps its boxed .NET type and is read back by a cast. Reading an int where a
        /// long was written, or reading past the last value, therefore throws here, whereas Android
        /// reads the raw bytes and gives 0 or null past the end.
        /// </summary>
        readonly List<object> values = new List<object>();
        int position;

        public void WriteString(string value)
        {
            values.Add(value);
        }

        public void WriteInt(int value)
        {
            values.Add(value);
        }

        public void WriteLong(long value)
        {
            values.Add(value);
        }

        public string ReadString()
        {
            return (string)values[position++];
        }

        public int ReadInt()
        {
            return (int)values[position++];
        }

        public long ReadLong()
        {
            return (long)values[position++];
        }

        // A parcelable crosses to another component as Android moves it: written to a parcel and read back by its CREATOR.
        internal static object Marshal(IParcelable value)
        {
            var parcel = new Parcel();
            value.WriteToParcel(parcel, ParcelableWriteFlags.None);
            MethodInfo creator = value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static)
                .FirstOrDefault(m => m.GetCustomAttributes(typeof(Java.Interop.ExportFieldAttribute), false).Cast<Java.Interop.ExportFieldAttribute>().Any(a => a.Name == "CREATOR"));
            // Without a CREATOR the same object is handed over unchanged, whereas Android cannot
            // unparcel it and throws.
            if (creator == null)
                return value;
            return ((IParcelableCreator)creator.Invoke(null, null)).CreateFromParcel(parcel);
        }
    }

    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle source)
        {
            foreach (var pair in source.Values)
                Values[pair.Key] = pair.Value;
        }

        public bool ContainsKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public void Remove(string key)
        {
            Values.Remove(key);
        }

        T Get<T>(string key, T defaultValue)
        {
            object value;
            return Values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }

        public string GetString(string key)
        {
            return Get<string>(key, null);
        }

        public string GetString(string key, string defaultValue)
        {
            return Get(key, defaultValue);
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            return Get(key, defaultValue);
        }

        public bool GetBoolean(string key, bool defaultValue = false)
        {
            return Get(key, defaultValue);
        }

        public string[] GetStringArray(string key)
        {
            return Get<string[]>(key, null);
        }

        public IParcelable GetParcelable(string key)
        {
            return Get<IParcelable>(key, null);
        }

        public void PutInt(string key, int value)
        {
            Values[key] = value;
        }

        public void PutBoolean(string key, bool value)
        {
            Values[key] = value;
        }

        public void PutAll(Bundle bundle)
        {
            foreach (var pair in bundle.Values)
                Values[pair.Key] = pair.Value;
        }

        // The copy a receiving component gets: parcelables are marshalled, the rest copied.
        internal Bundle Deliver()
        {
            var copy = new Bundle();
            foreach (var pair in Values)
                copy.Values[pair.Key] = pair.Value is IParcelable p ? Parcel.Marshal(p) : pair.Value;
            return copy;
        }
    }

    public enum BuildVersionCodes
    {
        Lollipop = 21,
        N = 24,
        O = 26,
        P = 28
    }

    public static class Build
    {
        public static class VERSION
        {
            public static BuildVersionCodes SdkInt
            {
                // This always reports API 28 (P), whatever the host, whereas Android gives the
                // device's own level, so code guarded by a check for a newer level never runs
                // here.
                get { return BuildVersionCodes.P; }
            }
        }
    }

    public static class Environment
    {
        public const string MediaMounted = "mounted";
        public static readonly string DirectoryPictures = "Pictures";

        public static Java.IO.File ExternalStorageDirectory
        {
            get { return new Java.IO.File(Android.Stub.Device.Folder("sdcard")); }
        }

        public static string ExternalStorageState
        {
            // This always reports mounted, whereas Android reports the real state of the storage.
            get { return MediaMounted; }
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return new Java.IO.File(Android.Stub.Device.Folder(System.IO.Path.Combine("sdcard", type)));
        }
    }

    // The device has no vibration motor to drive.
    public class Vibrator : Java.Lang.Object
    {
        /// <summary>
        /// No VIBRATE permission is checked here, whereas Android throws SecurityException when the
        /// app lacks it.
        /// </summary>
        public void Vibrate(long milliseconds)
        {
        }

        public void Vibrate(VibrationEffect effect)
        {
        }
    }

    public class VibrationEffect : Java.Lang.Object
    {
        public const int DefaultAmplitude = -1;

        public static VibrationEffect CreateOneShot(long milliseconds, int amplitude)
        {
            // Both arguments are ignored, whereas Android throws IllegalArgumentException when
            // milliseconds is not positive or when amplitude is neither DefaultAmplitude nor
            // between 1 and 255.
            return new VibrationEffect();
        }
    }
}
