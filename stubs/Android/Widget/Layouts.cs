// Stand-in for Mono.Android (Android.Widget layouts, images, progress, scroll views): they keep state; nothing is drawn.
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public partial class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected FrameLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            // Only the sizes and margins are read in this stub. Android's FrameLayout.LayoutParams
            // also reads layout_gravity from the attributes.
            var @params = new LayoutParams(LayoutDimension(attrs, "layout_width"), LayoutDimension(attrs, "layout_height"));
            ReadMargins(attrs, @params);
            return @params;
        }

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height)
            {
                Gravity = gravity;
            }

            /// <summary>
            /// The default here is NoGravity (0). Android's FrameLayout.LayoutParams starts at
            /// UNSPECIFIED_GRAVITY, which is -1.
            /// </summary>
            public GravityFlags Gravity { get; set; }
        }
    }

    public partial class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
        }

        protected LinearLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Orientation Orientation { get; set; }

        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            var weight = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "layout_weight");
            var @params = new LayoutParams(LayoutDimension(attrs, "layout_width"), LayoutDimension(attrs, "layout_height"),
                weight == null ? 0f : float.Parse(weight, System.Globalization.CultureInfo.InvariantCulture));
            ReadMargins(attrs, @params);
            return @params;
        }

        internal override void ApplyXmlAttributes(IAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            Orientation = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
        }

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public LayoutParams(int width, int height, float weight) : base(width, height)
            {
                Weight = weight;
            }

            public float Weight { get; set; }

            /// <summary>
            /// This is never read from XML in this stub and defaults to 0. Android reads
            /// layout_gravity and defaults to -1.
            /// </summary>
            public GravityFlags Gravity { get; set; }
        }
    }

    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1
    }

    public partial class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context)
        {
        }

        public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected RelativeLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context)
        {
        }

        public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class HorizontalScrollView : FrameLayout
    {
        public HorizontalScrollView(Context context) : base(context)
        {
        }

        public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected HorizontalScrollView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ImageView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public Drawable Drawable { get; private set; }

        // Stand-in only: the address of the image last loaded into this view by an image loader.
        public string ImageSource { get; set; }

        public ColorFilter ColorFilter { get; private set; }

        public ColorStateList ImageTintList { get; set; }

        public PorterDuff.Mode ImageTintMode { get; set; }

        public bool CropToPadding { get; set; }

        public ScaleType ScaleType { get; private set; } = ScaleType.FitCenter;

        public void SetScaleType(ScaleType scaleType) => ScaleType = scaleType;

        public virtual void SetImageDrawable(Drawable drawable) => Drawable = drawable;

        public virtual void SetImageBitmap(Bitmap bm) => Drawable = bm == null ? null : new BitmapDrawable(Resources, bm);

        public virtual void SetImageResource(int resId) => Drawable = resId == 0 ? null : Context.Resources.GetDrawable(resId, null);

        public void SetColorFilter(Color color) => ColorFilter = new PorterDuffColorFilter(color, PorterDuff.Mode.SrcAtop);

        public void SetColorFilter(Color color, PorterDuff.Mode mode) => ColorFilter = new PorterDuffColorFilter(color, mode);

        public void SetColorFilter(ColorFilter cf) => ColorFilter = cf;

        public void ClearColorFilter() => ColorFilter = null;

        internal override void ApplyXmlAttributes(IAttributeSet attrs)
        {
            base.ApplyXmlAttributes(attrs);
            var src = attrs.GetAttributeValue(ResourceReferences.AndroidNamespace, "src");
            // Only values that start with "@" are resolved in this stub. Android also accepts a
            // color literal for src and shows it as a color drawable.
            if (src != null && src.StartsWith("@"))
            {
                SetImageResource(ResourceReferences.ResolveId(Context, src));
            }
        }
    }

    public enum ScaleType
    {
        Matrix = 0,
        FitXy = 1,
        FitStart = 2,
        FitCenter = 3,
        FitEnd = 4,
        Center = 5,
        CenterCrop = 6,
        CenterInside = 7
    }

    public partial class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ImageButton(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ImageButton(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }
    }

    public partial class ProgressBar : View
    {
        private int progress;

        public ProgressBar(Context context) : base(context)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ProgressBar(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
        }

        protected ProgressBar(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Setting Max here does not clamp the current progress. Android's setMax lowers the
        /// progress when it exceeds the new maximum.
        /// </summary>
        public int Max { get; set; } = 100;

        public virtual int Progress
        {
            get => progress;
            set => SetProgressInternal(value, false);
        }

        public bool Indeterminate { get; set; }

        public Drawable IndeterminateDrawable { get; set; }

        public Drawable ProgressDrawable { get; set; }

        public ColorStateList IndeterminateTintList { get; set; }

        public ColorStateList ProgressTintList { get; set; }

        internal virtual void SetProgressInternal(int value, bool fromUser)
        {
            // The clamp applies even when Indeterminate is set. Android ignores progress changes
            // while the bar is indeterminate.
            progress = Math.Max(0, Math.Min(Max, value));
        }
    }

    public abstract partial class AbsSeekBar : ProgressBar
    {
        protected AbsSeekBar(Context context) : base(context)
        {
        }

        protected AbsSeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class SeekBar : AbsSeekBar
    {
        public SeekBar(Context context) : base(context)
        {
        }

        public SeekBar(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<ProgressChangedEventArgs> ProgressChanged;

        internal override void SetProgressInternal(int value, bool fromUser)
        {
            var old = Progress;
            base.SetProgressInternal(value, fromUser);
            if (old != Progress)
            {
                ProgressChanged?.Invoke(this, new ProgressChangedEventArgs(this, Progress, fromUser));
            }
        }

        // Stand-in only: the user dragging the thumb to a value.
        public void SetProgressByUser(int value) => SetProgressInternal(value, true);

        public partial class ProgressChangedEventArgs : EventArgs
        {
            public ProgressChangedEventArgs(SeekBar seekBar, int progress, bool fromUser)
            {
                SeekBar = seekBar;
                Progress = progress;
                FromUser = fromUser;
            }

            public SeekBar SeekBar { get; }

            public int Progress { get; }

            public bool FromUser { get; }
        }
    }

    public partial class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context)
        {
        }

        public DatePicker(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Year, month and day all start at 0 in this stub. Android's DatePicker starts at the
        /// current date.
        /// </summary>
        public int Year { get; private set; }

        public int Month { get; private set; }

        public int DayOfMonth { get; private set; }

        public void UpdateDate(int year, int month, int dayOfMonth)
        {
            Year = year;
            Month = month;
            DayOfMonth = dayOfMonth;
        }
    }
}
