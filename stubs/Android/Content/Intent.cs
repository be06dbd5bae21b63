// Stand-in for Mono.Android (Android.Content.Intent and friends): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using Android.OS;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        NoHistory = 0x40000000,
        SingleTop = 0x20000000,
        NewTask = 0x10000000,
        MultipleTask = 0x08000000,
        ClearTop = 0x04000000,
        ForwardResult = 0x02000000,
        PreviousIsTop = 0x01000000,
        ExcludeFromRecents = 0x00800000,
        BroughtToFront = 0x00400000,
        ResetTaskIfNeeded = 0x00200000,
        LaunchedFromHistory = 0x00100000,
        ClearWhenTaskReset = 0x00080000,
        NoUserAction = 0x00040000,
        ReorderToFront = 0x00020000,
        NoAnimation = 0x00010000,
        ClearTask = 0x00008000,
        TaskOnHome = 0x00004000
    }

    public partial class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";

        private Bundle extras;

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(string action, Android.Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public Intent(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
        }

        public Intent(Intent o)
        {
            Action = o.Action;
            Data = o.Data;
            Component = o.Component;
            Flags = o.Flags;
            if (o.extras != null)
            {
                extras = new Bundle(o.extras);
            }
            Categories.AddRange(o.Categories);
        }

        public string Action { get; private set; }

        public Android.Net.Uri Data { get; private set; }

        public ComponentName Component { get; private set; }

        public ActivityFlags Flags { get; private set; }

        public List<string> Categories { get; } = new List<string>();

        // Android answers a copy of the extras, null when there are none.
        public Bundle Extras => extras == null ? null : new Bundle(extras);

        public Intent SetAction(string action)
        {
            Action = action;
            return this;
        }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent SetComponent(ComponentName component)
        {
            Component = component;
            return this;
        }

        public Intent SetClass(Context packageContext, Type type)
        {
            Component = new ComponentName(packageContext, type);
            return this;
        }

        public Intent AddCategory(string category)
        {
            // Android keeps categories as a set, so adding one twice leaves a single entry. This
            // list keeps both.
            Categories.Add(category);
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public bool HasExtra(string name) => extras?.ContainsKey(name) == true;

        public Intent PutExtra(string name, string value)
        {
            Ensure().PutString(name, value);
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            Ensure().PutInt(name, value);
            return this;
        }

        public Intent PutExtra(string name, long value)
        {
            Ensure().PutLong(name, value);
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            Ensure().PutBoolean(name, value);
            return this;
        }

        public Intent PutExtra(string name, Bundle value)
        {
            Ensure().PutBundle(name, value);
            return this;
        }

        public Intent PutExtras(Bundle bundle)
        {
            Ensure().PutAll(bundle);
            return this;
        }

        public void RemoveExtra(string name)
        {
            extras?.Remove(name);
        }

        public string GetStringExtra(string name) => extras?.GetString(name);

        public int GetIntExtra(string name, int defaultValue) => extras == null ? defaultValue : extras.GetInt(name, defaultValue);

        public long GetLongExtra(string name, long defaultValue) => extras == null ? defaultValue : extras.GetLong(name, defaultValue);

        public bool GetBooleanExtra(string name, bool defaultValue) => extras == null ? defaultValue : extras.GetBoolean(name, defaultValue);

        public Bundle GetBundleExtra(string name) => extras?.GetBundle(name);

        private Bundle Ensure() => extras ?? (extras = new Bundle());

        /// <summary>
        /// Android's ToString also lists data, categories, flags and a has-extras marker, and
        /// writes the component in its short form. This one shows only the action and the full
        /// component.
        /// </summary>
        public override string ToString() => "Intent { " + (Action != null ? "act=" + Action + " " : "") + (Component != null ? "cmp=" + Component.FlattenToString() + " " : "") + "}";
    }

    public partial class BroadcastReceiver : Java.Lang.Object
    {
        public BroadcastReceiver()
        {
        }

        protected BroadcastReceiver(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// OnReceive is abstract in Android, so every receiver must override it. Here it is an
        /// empty virtual, and a receiver that does not override it ignores every broadcast.
        /// </summary>
        public virtual void OnReceive(Context context, Intent intent)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; } = true;

        public bool Exported { get; set; }

        public string Name { get; set; }

        public string Permission { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }

        public string[] Categories { get; set; }

        public string DataScheme { get; set; }

        public string DataHost { get; set; }

        public int Priority { get; set; }
    }

    public interface ISharedPreferences : Android.Runtime.IJavaObject
    {
        ISharedPreferencesEditor Edit();

        string GetString(string key, string defValue);

        int GetInt(string key, int defValue);

        bool GetBoolean(string key, bool defValue);

        long GetLong(string key, long defValue);

        bool Contains(string key);

        IDictionary<string, object> All { get; }
    }

    public interface ISharedPreferencesEditor : Android.Runtime.IJavaObject
    {
        ISharedPreferencesEditor PutString(string key, string value);

        ISharedPreferencesEditor PutInt(string key, int value);

        ISharedPreferencesEditor PutBoolean(string key, bool value);

        ISharedPreferencesEditor PutLong(string key, long value);

        ISharedPreferencesEditor Remove(string key);

        ISharedPreferencesEditor Clear();

        bool Commit();

        void Apply();
    }

    // Stand-in only: shared preferences kept in memory and, as Android does, written to
    // shared_prefs/<name>.xml under the app's data directory on every commit, read back on start.
    internal sealed partial class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly string path;

        public SharedPreferences(string path = null)
        {
            this.path = path;
            if (path == null || !System.IO.File.Exists(path))
            {
                return;
            }
            foreach (var element in System.Xml.Linq.XDocument.Load(path).Root.Elements())
            {
                var key = (string)element.Attribute("name");
                var value = (string)element.Attribute("value");
                switch (element.Name.LocalName)
                {
                    case "int": values[key] = int.Parse(value); break;
                    case "long": values[key] = long.Parse(value); break;
                    case "boolean": values[key] = bool.Parse(value); break;
                    default: values[key] = element.Value; break;
                }
            }
        }

        private void Save()
        {
            if (path == null)
            {
                return;
            }
            var map = new System.Xml.Linq.XElement("map");
            foreach (var pair in values)
            {
                var element = new System.Xml.Linq.XElement(pair.Value is string ? "string" : pair.Value is int ? "int" : pair.Value is long ? "long" : "boolean",
                    new System.Xml.Linq.XAttribute("name", pair.Key));
                if (pair.Value is string text)
                {
                    element.Value = text;
                }
                else
                {
                    element.SetAttributeValue("value", pair.Value.ToString().ToLowerInvariant());
                }
                map.Add(element);
            }
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            map.Save(path);
        }

        public IDictionary<string, object> All
        {
            get
            {
                lock (values)
                {
                    return new Dictionary<string, object>(values);
                }
            }
        }

        public bool Contains(string key)
        {
            lock (values)
            {
                return values.ContainsKey(key);
            }
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        public string GetString(string key, string defValue) => Get(key, defValue);

        public int GetInt(string key, int defValue) => Get(key, defValue);

        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);

        public long GetLong(string key, long defValue) => Get(key, defValue);

        private T Get<T>(string key, T defValue)
        {
            lock (values)
            {
                // A value of another type gives defValue here, where Android throws a
                // ClassCastException. For example, a key stored with PutInt and read with
                // GetString answers the default.
                return values.TryGetValue(key, out var value) && value is T typed ? typed : defValue;
            }
        }

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences owner;
            private readonly Dictionary<string, object> changes = new Dictionary<string, object>();
            private readonly List<string> removals = new List<string>();
            private bool clear;

            public Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);

            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);

            public ISharedPreferencesEditor Remove(string key)
            {
                removals.Add(key);
                return this;
            }

            public ISharedPreferencesEditor Clear()
            {
                clear = true;
                return this;
            }

            public bool Commit()
            {
                lock (owner.values)
                {
                    if (clear)
                    {
                        owner.values.Clear();
                    }
                    // Removals always run before puts, whatever order they were called in.
                    // Remove("k") after PutInt("k", 1) still leaves k as 1 here, while on Android
                    // the later call wins and k is gone.
                    foreach (var key in removals)
                    {
                        owner.values.Remove(key);
                    }
                    foreach (var pair in changes)
                    {
                        // As Android does, putting null removes the key.
                        if (pair.Value == null)
                        {
                            owner.values.Remove(pair.Key);
                        }
                        else
                        {
                            owner.values[pair.Key] = pair.Value;
                        }
                    }
                    // A failed write surfaces as an exception, after the in-memory values have
                    // already changed. Android's Commit answers false on a failed write instead of
                    // throwing.
                    owner.Save();
                }
                changes.Clear();
                removals.Clear();
                clear = false;
                return true;
            }

            /// <summary>
            /// Android's Apply updates memory at once and writes to disk in the background. This
            /// one writes the file before returning, just as Commit does.
            /// </summary>
            public void Apply() => Commit();

            private ISharedPreferencesEditor Put(string key, object value)
            {
                changes[key] = value;
                return this;
            }
        }
    }
}
