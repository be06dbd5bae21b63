// Stand-in for Mono.Android (Android.OS): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        Base = 1,
        Kitkat = 19,
        Lollipop = 21,
        M = 23,
        N = 24,
        O = 26,
        P = 28
    }

    public partial class Build : Java.Lang.Object
    {
        public partial class VERSION : Java.Lang.Object
        {
            // The stand-in device runs API 28 (Android 9).
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;

            /// <summary>
            /// Fixed at "9"; on a device this reports the system's own release string.
            /// </summary>
            public static string Release => "9";
        }
    }

    public interface IBinder : Android.Runtime.IJavaObject
    {
    }

    // Stand-in only: a window token.
    public sealed partial class Binder : Java.Lang.Object, IBinder
    {
    }

    public interface IParcelable : Android.Runtime.IJavaObject
    {
    }

    public sealed partial class Parcel : Java.Lang.Object
    {
    }

    public partial class Bundle : Java.Lang.Object
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public Bundle()
        {
        }

        public Bundle(Bundle bundle)
        {
            if (bundle != null)
            {
                foreach (var pair in bundle.values)
                {
                    values[pair.Key] = pair.Value;
                }
            }
        }

        public int Size() => values.Count;

        public bool IsEmpty => values.Count == 0;

        public ICollection<string> KeySet() => values.Keys;

        public bool ContainsKey(string key) => values.ContainsKey(key);

        public void Remove(string key) => values.Remove(key);

        public void Clear() => values.Clear();

        public void PutAll(Bundle bundle)
        {
            foreach (var pair in bundle.values)
            {
                values[pair.Key] = pair.Value;
            }
        }

        public Java.Lang.Object Get(string key) => Java.Lang.Reflect.JavaConvert.ToJava(Find<object>(key, null));

        public void PutString(string key, string value) => values[key] = value;

        public string GetString(string key) => Find<string>(key, null);

        public string GetString(string key, string defaultValue) => Find(key, defaultValue);

        public void PutInt(string key, int value) => values[key] = value;

        public int GetInt(string key) => Find(key, 0);

        public int GetInt(string key, int defaultValue) => Find(key, defaultValue);

        public void PutLong(string key, long value) => values[key] = value;

        public long GetLong(string key) => Find(key, 0L);

        public long GetLong(string key, long defaultValue) => Find(key, defaultValue);

        public void PutBoolean(string key, bool value) => values[key] = value;

        public bool GetBoolean(string key) => Find(key, false);

        public bool GetBoolean(string key, bool defaultValue) => Find(key, defaultValue);

        public void PutBundle(string key, Bundle value) => values[key] = value;

        public Bundle GetBundle(string key) => Find<Bundle>(key, null);

        public void PutStringArray(string key, string[] value) => values[key] = value;

        public string[] GetStringArray(string key) => Find<string[]>(key, null);

        public void PutParcelable(string key, IParcelable value) => values[key] = value;

        public Java.Lang.Object GetParcelable(string key) => Find<Java.Lang.Object>(key, null);

        private T Find<T>(string key, T defaultValue)
        {
            return key != null && values.TryGetValue(key, out var value) && value is T typed ? typed : defaultValue;
        }
    }

    public sealed partial class Looper : Java.Lang.Object
    {
        private Looper()
        {
        }

        public static Looper MainLooper { get; } = new Looper();

        /// <summary>
        /// Always the main looper here; Android returns null on a thread that has no looper of its
        /// own.
        /// </summary>
        public static Looper MyLooper() => MainLooper;
    }

    // The stand-in has no thread affinity: Post runs the action at once on the calling thread,
    // PostDelayed runs it on the thread pool after the delay, unless removed before.
    public partial class Handler : Java.Lang.Object
    {
        private readonly List<Action> pending = new List<Action>();

        public Handler()
        {
            // Always binds to the main looper; Android's parameterless Handler takes the calling
            // thread's looper and throws on a thread without one.
            Looper = Looper.MainLooper;
        }

        public Handler(Looper looper)
        {
            Looper = looper;
        }

        public Looper Looper { get; }

        public bool Post(Action action)
        {
            action();
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            lock (pending)
            {
                pending.Add(action);
            }
            Task.Delay(TimeSpan.FromMilliseconds(Math.Max(0, delayMillis))).ContinueWith(_ =>
            {
                bool run;
                lock (pending)
                {
                    run = pending.Remove(action);
                }
                if (run)
                {
                    action();
                }
            });
            return true;
        }

        public void RemoveCallbacks(Action action)
        {
            lock (pending)
            {
                pending.RemoveAll(a => a == action);
            }
        }

        public void RemoveCallbacksAndMessages(Java.Lang.Object token)
        {
            lock (pending)
            {
                // Clears every pending action whatever the token; Android removes everything only
                // for a null token and otherwise removes just the callbacks and messages that
                // carry that token.
                pending.Clear();
            }
        }
    }
}
