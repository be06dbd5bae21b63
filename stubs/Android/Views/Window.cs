// Stand-in for Mono.Android (Android.Views.Window and the window manager): holds the view tree of an activity or dialog.
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;

namespace Android.Views
{
    [Flags]
    public enum WindowManagerFlags
    {
        DimBehind = 0x2,
        NotFocusable = 0x8,
        KeepScreenOn = 0x80,
        Fullscreen = 0x400,
        TranslucentStatus = 0x4000000,
        TranslucentNavigation = 0x8000000,
        DrawsSystemBarBackgrounds = unchecked((int)0x80000000)
    }

    [Flags]
    public enum SoftInput
    {
        StateUnspecified = 0,
        StateHidden = 2,
        StateAlwaysHidden = 3,
        StateVisible = 4,
        StateAlwaysVisible = 5,
        AdjustUnspecified = 0,
        AdjustResize = 16,
        AdjustPan = 32,
        AdjustNothing = 48
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        CenterHorizontal = 1,
        Left = 3,
        Right = 5,
        CenterVertical = 16,
        Top = 48,
        Bottom = 80,
        Center = 17,
        Start = 8388611,
        End = 8388613
    }

    public partial class Window : Java.Lang.Object
    {
        private readonly DecorView decor;
        private readonly ViewGroup contentParent;

        /// <summary>
        /// Window is concrete here and builds its decor and content frame at once. In Android,
        /// Window is abstract and the decor is installed on first use.
        /// </summary>
        public Window(Context context)
        {
            Context = context;
            decor = new DecorView(context, this);
            contentParent = new Android.Widget.FrameLayout(context) { Id = Android.Resource.Id.Content };
            decor.AddView(contentParent, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }

        public Context Context { get; }

        public View DecorView => decor;

        internal Android.OS.IBinder Token { get; } = new Android.OS.Binder();

        public View CurrentFocus { get; internal set; }

        public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();

        public SoftInput SoftInputMode => (SoftInput)Attributes.SoftInputMode;

        public Color StatusBarColor { get; set; }

        public Drawable BackgroundDrawable { get; private set; }

        public void SetContentView(int layoutResId)
        {
            contentParent.RemoveAllViews();
            LayoutInflater.From(Context).Inflate(layoutResId, contentParent, true);
        }

        public void SetContentView(View view) => SetContentView(view, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));

        public void SetContentView(View view, ViewGroup.LayoutParams @params)
        {
            contentParent.RemoveAllViews();
            contentParent.AddView(view, @params);
        }

        public View FindViewById(int id) => decor.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => View.CastView<T>(FindViewById(id));

        public void AddFlags(WindowManagerFlags flags) => Attributes.Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Attributes.Flags &= ~flags;

        public void SetFlags(WindowManagerFlags flags, WindowManagerFlags mask) => Attributes.Flags = (Attributes.Flags & ~mask) | (flags & mask);

        public void SetSoftInputMode(SoftInput mode) => Attributes.SoftInputMode = (int)mode;

        public void SetStatusBarColor(Color color) => StatusBarColor = color;

        public void SetBackgroundDrawable(Drawable drawable) => BackgroundDrawable = drawable;

        public void SetBackgroundDrawableResource(int resId) => BackgroundDrawable = Context.Resources.GetDrawable(resId, null);

        public void SetLayout(int width, int height)
        {
            Attributes.Width = width;
            Attributes.Height = height;
        }

        public void SetGravity(GravityFlags gravity) => Attributes.Gravity = gravity;
    }

    // The root of a window's view tree.
    internal sealed partial class DecorView : Android.Widget.FrameLayout
    {
        public DecorView(Context context, Window window) : base(context)
        {
            Window = window;
        }

        public Window Window { get; }
    }

    public partial class WindowManagerLayoutParams : ViewGroup.LayoutParams
    {
        public WindowManagerLayoutParams() : base(MatchParent, MatchParent)
        {
        }

        public WindowManagerFlags Flags { get; set; }

        public int SoftInputMode { get; set; }

        public GravityFlags Gravity { get; set; }

        public int X { get; set; }

        public int Y { get; set; }

        /// <summary>
        /// The default here is 0, unlike Android's WindowManager.LayoutParams, whose dimAmount
        /// starts at 1.0.
        /// </summary>
        public float DimAmount { get; set; }

        public float Alpha { get; set; } = 1f;

        public int WindowAnimations { get; set; }
    }

    public interface IWindowManager : Android.Runtime.IJavaObject
    {
        Display DefaultDisplay { get; }
    }

    internal sealed partial class WindowManagerImpl : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public partial class Display : Java.Lang.Object
    {
        // The stand-in device's screen (see Resources.DisplayMetrics).
        public void GetSize(Point outSize)
        {
            var metrics = DisplayMetrics.Device;
            outSize.X = metrics.WidthPixels;
            outSize.Y = metrics.HeightPixels;
        }

        public void GetMetrics(DisplayMetrics outMetrics)
        {
            outMetrics.SetTo(DisplayMetrics.Device);
        }

        /// <summary>
        /// This is always 0 in this stub. Android reports the display's current rotation.
        /// </summary>
        public int Rotation => 0;
    }

    public partial class ContextThemeWrapper : ContextWrapper
    {
        private Android.Content.Res.Resources.Theme theme;

        public ContextThemeWrapper()
        {
        }

        public ContextThemeWrapper(Context @base, int themeResId) : base(@base)
        {
            ThemeResId = themeResId;
        }

        protected ContextThemeWrapper(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public int ThemeResId { get; private set; }

        public override Android.Content.Res.Resources.Theme Theme => theme ?? (theme = Resources.NewTheme(ThemeResId));

        public override void SetTheme(int resid)
        {
            ThemeResId = resid;
            theme = null;
        }
    }
}
