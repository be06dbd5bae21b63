// Stand-in for the Android support library v4 (ViewPager, PagerAdapter, FragmentPagerAdapter, MenuItemCompat, ContextCompat, interpolators).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;

namespace Android.Support.V4.View
{
    using View = Android.Views.View;

    // Pages around the current one (OffscreenPageLimit on each side) are instantiated through the adapter.
    public partial class ViewPager : ViewGroup
    {
        private readonly Dictionary<int, Java.Lang.Object> items = new Dictionary<int, Java.Lang.Object>();
        private readonly List<IOnPageChangeListener> pageChangeListeners = new List<IOnPageChangeListener>();
        private PagerAdapter adapter;

        public ViewPager(Context context) : base(context)
        {
        }

        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public event EventHandler<PageSelectedEventArgs> PageSelected;

        internal event EventHandler AdapterDataChanged;

        public int CurrentItem { get; private set; }

        public int OffscreenPageLimit { get; set; } = 1;

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                {
                    adapter.StartUpdate(this);
                    foreach (var pair in items.ToList())
                    {
                        adapter.DestroyItem(this, pair.Key, pair.Value);
                    }
                    adapter.FinishUpdate(this);
                    items.Clear();
                    adapter.Pager = null;
                }
                adapter = value;
                CurrentItem = 0;
                if (adapter != null)
                {
                    adapter.Pager = this;
                    Populate();
                }
                AdapterDataChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => pageChangeListeners.Add(listener);

        public void RemoveOnPageChangeListener(IOnPageChangeListener listener) => pageChangeListeners.Remove(listener);

        /// <summary>
        /// The smoothScroll argument is ignored here: the page changes at once, and listeners never
        /// get OnPageScrolled or OnPageScrollStateChanged, only OnPageSelected. The library's
        /// ViewPager can animate the change and reports scroll progress and scroll state along the
        /// way.
        /// </summary>
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count == 0)
            {
                return;
            }
            item = Math.Max(0, Math.Min(adapter.Count - 1, item));
            var changed = item != CurrentItem;
            CurrentItem = item;
            Populate();
            if (changed)
            {
                foreach (var listener in pageChangeListeners.ToArray())
                {
                    listener.OnPageSelected(item);
                }
                PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
            }
        }

        // Stand-in only: the page objects the adapter instantiated, by position.
        public IReadOnlyDictionary<int, Java.Lang.Object> Pages => items;

        internal void DataSetChanged()
        {
            adapter.StartUpdate(this);
            foreach (var pair in items.ToList())
            {
                if (adapter.GetItemPosition(pair.Value) == PagerAdapter.PositionNone || pair.Key >= adapter.Count)
                {
                    adapter.DestroyItem(this, pair.Key, pair.Value);
                    items.Remove(pair.Key);
                }
            }
            adapter.FinishUpdate(this);
            CurrentItem = Math.Max(0, Math.Min(CurrentItem, adapter.Count - 1));
            Populate();
            AdapterDataChanged?.Invoke(this, EventArgs.Empty);
        }

        private void Populate()
        {
            adapter.StartUpdate(this);
            var first = Math.Max(0, CurrentItem - OffscreenPageLimit);
            var last = Math.Min(adapter.Count - 1, CurrentItem + OffscreenPageLimit);
            foreach (var pair in items.ToList())
            {
                if (pair.Key < first || pair.Key > last)
                {
                    adapter.DestroyItem(this, pair.Key, pair.Value);
                    items.Remove(pair.Key);
                }
            }
            for (var position = first; position <= last; position++)
            {
                if (!items.ContainsKey(position))
                {
                    items[position] = adapter.InstantiateItem(this, position);
                }
            }
            if (items.TryGetValue(CurrentItem, out var primary))
            {
                adapter.SetPrimaryItem(this, CurrentItem, primary);
            }
            adapter.FinishUpdate(this);
        }

        public interface IOnPageChangeListener : Android.Runtime.IJavaObject
        {
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);

            void OnPageScrollStateChanged(int state);

            void OnPageSelected(int position);
        }

        public partial class PageSelectedEventArgs : EventArgs
        {
            public PageSelectedEventArgs(int position)
            {
                Position = position;
            }

            public int Position { get; }
        }
    }

    public abstract partial class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1;
        public const int PositionNone = -2;

        protected PagerAdapter()
        {
        }

        protected PagerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        internal ViewPager Pager { get; set; }

        public abstract int Count { get; }

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;

        public virtual void StartUpdate(ViewGroup container)
        {
        }

        public abstract Java.Lang.Object InstantiateItem(ViewGroup container, int position);

        public abstract void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object);

        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
        }

        public virtual void FinishUpdate(ViewGroup container)
        {
        }

        public abstract bool IsViewFromObject(View view, Java.Lang.Object @object);

        public void NotifyDataSetChanged() => Pager?.DataSetChanged();
    }

    public partial class MenuItemCompat : Java.Lang.Object
    {
        public static View GetActionView(IMenuItem item) => item.ActionView;

        public static IMenuItem SetActionView(IMenuItem item, View view) => item.SetActionView(view);
    }
}

namespace Android.Support.V4.View.Animation
{
    // The material "fast out, linear in" curve (a cubic Bézier 0.4, 0, 1, 1).
    public partial class FastOutLinearInInterpolator : Android.Views.Animations.BaseInterpolator
    {
        public override float GetInterpolation(float input)
        {
            float low = 0f;
            float high = 1f;
            var t = input;
            for (var i = 0; i < 30; i++)
            {
                t = (low + high) / 2f;
                var x = 3 * (1 - t) * (1 - t) * t * 0.4f + 3 * (1 - t) * t * t + t * t * t;
                if (x < input)
                {
                    low = t;
                }
                else
                {
                    high = t;
                }
            }
            return 3 * (1 - t) * t * t + t * t * t;
        }
    }
}

namespace Android.Support.V4.App
{
    // Pages are fragments added to the manager in the pager's container (tag "android:switcher:<id>:<item>") and detached when out of range.
    public abstract partial class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        private readonly FragmentManager fragmentManager;
        private FragmentTransaction currentTransaction;
        private Fragment currentPrimaryItem;

        protected FragmentPagerAdapter(FragmentManager fm)
        {
            fragmentManager = fm;
        }

        protected FragmentPagerAdapter(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public abstract Fragment GetItem(int position);

        public virtual long GetItemId(int position) => position;

        public override void StartUpdate(ViewGroup container)
        {
            if (container.Id == Android.Views.View.NoId)
            {
                throw new Java.Lang.IllegalStateException("ViewPager with adapter " + this + " requires a view id");
            }
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            currentTransaction = currentTransaction ?? fragmentManager.BeginTransaction();
            var name = "android:switcher:" + container.Id + ":" + GetItemId(position);
            var fragment = fragmentManager.FindFragmentByTag(name);
            if (fragment != null)
            {
                currentTransaction.Attach(fragment);
            }
            else
            {
                fragment = GetItem(position);
                currentTransaction.Add(container.Id, fragment, name);
            }
            if (fragment != currentPrimaryItem)
            {
                fragment.SetMenuVisibility(false);
                fragment.UserVisibleHint = false;
            }
            return fragment;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            currentTransaction = currentTransaction ?? fragmentManager.BeginTransaction();
            currentTransaction.Detach((Fragment)@object);
        }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var fragment = (Fragment)@object;
            if (fragment == currentPrimaryItem)
            {
                return;
            }
            if (currentPrimaryItem != null)
            {
                currentPrimaryItem.SetMenuVisibility(false);
                currentPrimaryItem.UserVisibleHint = false;
            }
            fragment.SetMenuVisibility(true);
            fragment.UserVisibleHint = true;
            currentPrimaryItem = fragment;
        }

        public override void FinishUpdate(ViewGroup container)
        {
            var transaction = currentTransaction;
            currentTransaction = null;
            transaction?.CommitNowAllowingStateLoss();
        }

        public override bool IsViewFromObject(Android.Views.View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }

    public partial class NotificationCompat : Java.Lang.Object
    {
        public interface IExtender : Android.Runtime.IJavaObject
        {
            Builder Extend(Builder builder);
        }

        public abstract partial class Style : Java.Lang.Object
        {
            internal abstract void Apply(Android.App.Notification notification);
        }

        public partial class BigTextStyle : Style
        {
            private string bigText;

            public BigTextStyle BigText(string cs)
            {
                bigText = cs;
                return this;
            }

            internal override void Apply(Android.App.Notification notification) => notification.BigText = bigText;
        }

        public partial class Builder : Java.Lang.Object
        {
            /// <summary>
            /// Build returns this same Notification object on every call, so later setter calls
            /// change notifications that were already built. The library's
            /// NotificationCompat.Builder makes a new notification each time Build is called.
            /// </summary>
            private readonly Android.App.Notification notification = new Android.App.Notification();
            private Style style;

            public Builder(Context context)
            {
                Context = context;
            }

            public Builder(Context context, string channelId) : this(context)
            {
                notification.ChannelId = channelId;
            }

            public Context Context { get; }

            public Builder SetAutoCancel(bool autoCancel) => Do(() => notification.AutoCancel = autoCancel);

            public Builder SetChannelId(string channelId) => Do(() => notification.ChannelId = channelId);

            public Builder SetContentIntent(Android.App.PendingIntent intent) => Do(() => notification.ContentIntent = intent);

            public Builder SetContentText(string text) => Do(() => notification.ContentText = text);

            public Builder SetContentTitle(string title) => Do(() => notification.ContentTitle = title);

            public Builder SetDefaults(int defaults) => Do(() => notification.Defaults = defaults);

            public Builder SetPriority(int pri) => Do(() => notification.Priority = pri);

            public Builder SetSmallIcon(int icon) => Do(() => notification.SmallIcon = icon);

            public Builder SetSound(Android.Net.Uri sound) => Do(() => notification.Sound = sound);

            public Builder SetStyle(Style value) => Do(() => style = value);

            public Builder SetVisibility(int visibility) => Do(() => notification.Visibility = visibility);

            public Builder Extend(IExtender extender) => extender.Extend(this);

            public Android.App.Notification Build()
            {
                style?.Apply(notification);
                return notification;
            }

            private Builder Do(Action action)
            {
                action();
                return this;
            }
        }
    }
}

namespace Android.Support.V4.Content
{
    public partial class ContextCompat : Java.Lang.Object
    {
        public static int GetColor(Context context, int id) => context.Resources.GetColor(id, context.Theme);

        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => context.Resources.GetDrawable(id, context.Theme);

        /// <summary>
        /// Every permission is reported as Granted here, whatever its name and whatever the device
        /// allows. Android's ContextCompat instead checks whether the app actually holds the
        /// permission and can return Denied.
        /// </summary>
        public static Android.Content.PM.Permission CheckSelfPermission(Context context, string permission) => Android.Content.PM.Permission.Granted;
    }
}

namespace Android.Support.V4.App
{
    // Stand-in for the support library (ActivityCompat): a permission request is answered at once
    // with what the device has granted.
    public partial class ActivityCompat : Java.Lang.Object
    {
        public static void RequestPermissions(Android.App.Activity activity, string[] permissions, int requestCode)
        {
            // The results come back synchronously, before RequestPermissions returns, and no
            // prompt is ever shown to the user. Because of CheckSelfPermission above, every entry
            // is Granted. On Android the system may ask the user first and delivers
            // OnRequestPermissionsResult later.
            var results = System.Array.ConvertAll(permissions, x => Android.Support.V4.Content.ContextCompat.CheckSelfPermission(activity, x));
            activity.OnRequestPermissionsResult(requestCode, permissions, results);
        }
    }
}
