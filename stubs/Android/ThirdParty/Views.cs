// Stand-ins for third-party Android views: PullRefreshLayout, FFImageLoading's MvxCachedImageView, MaterialProgressBar, Spotlight.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Com.Baoyz.Widget
{
    public partial class PullRefreshLayout : ViewGroup
    {
        public PullRefreshLayout(Context context) : base(context)
        {
        }

        public PullRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler Refresh;

        public bool IsRefreshing { get; private set; }

        /// <summary>
        /// Only the flag changes: no spinner is shown or hidden and Refresh is not raised, while
        /// the library animates its refresh drawable when refreshing is set.
        /// </summary>
        public void SetRefreshing(bool refreshing) => IsRefreshing = refreshing;

        // Stand-in only: the user pulls the list down.
        public void PerformPullToRefresh()
        {
            IsRefreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace FFImageLoading.Cross
{
    // Setting ImagePath "loads" the image at once: the path is recorded and a 1x1 bitmap shown.
    public partial class MvxCachedImageView : ImageView
    {
        private string imagePath;

        public MvxCachedImageView(Context context) : base(context)
        {
        }

        public MvxCachedImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected MvxCachedImageView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public event EventHandler OnSuccess;

        public event EventHandler OnFinish;

        public string ImagePath
        {
            get => imagePath;
            set
            {
                imagePath = value;
                ImageSource = value;
                SetImageBitmap(string.IsNullOrEmpty(value) ? null : Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888));
                if (!string.IsNullOrEmpty(value))
                {
                    OnSuccess?.Invoke(this, EventArgs.Empty);
                }
                OnFinish?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}

namespace XamarinBindings.MaterialProgressBar
{
    public partial class IndeterminateProgressDrawable : Drawable
    {
        public IndeterminateProgressDrawable(Context context)
        {
        }
    }
}

namespace Com.Wooplr.Spotlight
{
    public partial class SpotlightConfig : Java.Lang.Object
    {
        public bool DismissOnBackpress { get; set; }

        public bool DismissOnTouch { get; set; }

        public int HeadingTvColor { get; set; }

        public int LineAndArcColor { get; set; }

        public bool PerformClick { get; set; }

        public bool RevealAnimationEnabled { get; set; }

        public int SubHeadingTvSize { get; set; }
    }
}

namespace Com.Wooplr.Spotlight.Utils
{
    // Starting a sequence shows its spotlights one after another; the stand-in records each as shown.
    public partial class SpotlightSequence : Java.Lang.Object
    {
        private static readonly List<string> shown = new List<string>();
        private readonly List<Tuple<View, string, string, string>> items = new List<Tuple<View, string, string, string>>();

        private SpotlightSequence(Activity activity, Com.Wooplr.Spotlight.SpotlightConfig config)
        {
            Activity = activity;
            Config = config;
        }

        public Activity Activity { get; }

        public Com.Wooplr.Spotlight.SpotlightConfig Config { get; }

        // Stand-in only: the usage ids of the spotlights shown so far.
        public static IReadOnlyList<string> Shown
        {
            get
            {
                lock (shown)
                {
                    return shown.ToArray();
                }
            }
        }

        public static SpotlightSequence GetInstance(Activity activity, Com.Wooplr.Spotlight.SpotlightConfig config) => new SpotlightSequence(activity, config);

        public SpotlightSequence AddSpotlight(View target, string title, string subtitle, string usageId)
        {
            items.Add(Tuple.Create(target, title, subtitle, usageId));
            return this;
        }

        /// <summary>
        /// Every usage id is added to Shown at once, one already there included, and nothing is
        /// drawn; the library shows each spotlight only after the previous one is dismissed and
        /// does not show a usage id again once it has been shown.
        /// </summary>
        public void StartSequence()
        {
            lock (shown)
            {
                foreach (var item in items)
                {
                    shown.Add(item.Item4);
                }
            }
            items.Clear();
        }
    }
}
