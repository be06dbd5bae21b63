// Stand-in for Mono.Android (Android.Content): only the members WELVIZO calls.
using System;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;

namespace Android.Content
{
    public enum FileCreationMode
    {
        Private = 0,
        WorldReadable = 1,
        WorldWriteable = 2,
        Append = 32768,
        MultiProcess = 4
    }

    public abstract partial class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string LayoutInflaterService = "layout_inflater";
        public const string NotificationService = "notification";
        public const string TelephonyService = "phone";
        public const string WindowService = "window";
        public const string ClipboardService = "clipboard";

        protected Context()
        {
        }

        protected Context(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract Context ApplicationContext { get; }

        public abstract Resources Resources { get; }

        public abstract string PackageName { get; }

        public abstract PackageManager PackageManager { get; }

        public abstract ContentResolver ContentResolver { get; }

        public abstract Java.IO.File CacheDir { get; }

        public abstract Java.IO.File FilesDir { get; }

        public abstract Resources.Theme Theme { get; }

        public abstract Java.Lang.Object GetSystemService(string name);

        public abstract ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode);

        public abstract void StartActivity(Intent intent);

        public abstract void SendBroadcast(Intent intent);

        /// <summary>
        /// This is an empty body, and ContextWrapper does not override it, so a wrapper ignores the
        /// theme unless a subclass overrides it. On Android, ContextWrapper passes SetTheme on to
        /// its base context.
        /// </summary>
        public virtual void SetTheme(int resid)
        {
        }

        public virtual void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        public string GetString(int resId) => Resources.GetString(resId);

        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);

        public Java.Lang.ICharSequence GetText(int resId) => Resources.GetText(resId);

        public int GetColor(int id) => Resources.GetColor(id, Theme);

        public ColorStateList GetColorStateList(int id) => Resources.GetColorStateList(id, Theme);

        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => Resources.GetDrawable(id, Theme);
    }

    public partial class ContextWrapper : Context
    {
        private Context baseContext;

        public ContextWrapper(Context @base)
        {
            baseContext = @base;
        }

        protected ContextWrapper()
        {
        }

        protected ContextWrapper(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // A wrapper that was never attached falls back to the device's context.
        public Context BaseContext => baseContext ?? Android.App.ContextImpl.Default;

        protected virtual void AttachBaseContext(Context @base)
        {
            if (baseContext != null)
            {
                throw new InvalidOperationException("Base context already set");
            }
            baseContext = @base;
        }

        // Stand-in only: lets Instrumentation attach the base context.
        internal void Attach(Context @base)
        {
            AttachBaseContext(@base);
        }

        public override Context ApplicationContext => BaseContext.ApplicationContext;

        public override Resources Resources => BaseContext.Resources;

        public override string PackageName => BaseContext.PackageName;

        public override PackageManager PackageManager => BaseContext.PackageManager;

        public override ContentResolver ContentResolver => BaseContext.ContentResolver;

        public override Java.IO.File CacheDir => BaseContext.CacheDir;

        public override Java.IO.File FilesDir => BaseContext.FilesDir;

        public override Resources.Theme Theme => BaseContext.Theme;

        public override Java.Lang.Object GetSystemService(string name) => BaseContext.GetSystemService(name);

        public override ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => BaseContext.GetSharedPreferences(name, mode);

        public override void StartActivity(Intent intent) => BaseContext.StartActivity(intent);

        public override void SendBroadcast(Intent intent) => BaseContext.SendBroadcast(intent);
    }

    public partial class ComponentName : Java.Lang.Object
    {
        public ComponentName(string packageName, string className)
        {
            PackageName = packageName;
            ClassName = className;
        }

        /// <summary>
        /// Here ClassName is the .NET full name of the type. Xamarin's constructor takes the Java
        /// class name of the type's generated wrapper, so FlattenToString gives a different string
        /// on a device.
        /// </summary>
        public ComponentName(Context context, Type type) : this(context?.PackageName, type.FullName)
        {
            Type = type;
        }

        public string PackageName { get; }

        public string ClassName { get; }

        // Stand-in only: the .NET type of the component.
        public Type Type { get; }

        public string FlattenToString() => PackageName + "/" + ClassName;

        public override bool Equals(object obj) => obj is ComponentName other && other.PackageName == PackageName && other.ClassName == ClassName;

        public override int GetHashCode() => (PackageName + "/" + ClassName).GetHashCode();

        public override string ToString() => "ComponentInfo{" + FlattenToString() + "}";
    }

    public partial class ContentResolver : Java.Lang.Object
    {
        // Stand-in only: the photos on the device (file paths, in the order they were taken), which
        // the host program or a test puts there.
        public static System.Collections.Concurrent.ConcurrentQueue<string> Photos { get; } = new System.Collections.Concurrent.ConcurrentQueue<string>();

        // The media store's images answer the photos, newest first (the order the app asks for);
        // every other query answers an empty cursor.
        public Android.Database.ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            // A null projection gives a cursor with no columns here, where Android answers all
            // columns. Selection, selectionArgs and sortOrder are ignored, so the last photo
            // queued always comes first: with photos a then b, the rows are b (Id 1) and then a
            // (Id 0).
            var cursor = new Android.Database.MatrixCursor(projection ?? new string[0]);
            if (Equals(uri, Android.Provider.MediaStore.Images.Media.ExternalContentUri))
            {
                var photos = System.Linq.Enumerable.ToList(Photos);
                for (var i = photos.Count - 1; i >= 0; i--)
                {
                    cursor.AddRow(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(projection ?? new string[0], column =>
                        column == Android.Provider.MediaStore.Images.ImageColumns.Id ? i
                        : column == Android.Provider.MediaStore.Images.ImageColumns.Data ? photos[i]
                        : column == Android.Provider.MediaStore.Images.ImageColumns.DateTaken ? (object)i
                        : column == Android.Provider.MediaStore.Images.ImageColumns.MimeType ? "image/png"
                        : (object)"Camera")));
                }
            }

            return cursor;
        }
    }
}
