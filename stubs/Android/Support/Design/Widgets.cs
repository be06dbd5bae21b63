// Stand-in for the Android support design library widgets: they keep state and fire their events; nothing is drawn or animated.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.Design.BottomNavigation
{
    public partial class LabelVisibilityMode : Java.Lang.Object
    {
        public const int LabelVisibilityAuto = -1;
        public const int LabelVisibilitySelected = 0;
        public const int LabelVisibilityLabeled = 1;
        public const int LabelVisibilityUnlabeled = 2;
    }
}

namespace Android.Support.Design.Chip
{
    using View = Android.Views.View;

    public partial class Chip : CheckBox
    {
        private View.IOnClickListener closeIconClickListener;

        public Chip(Context context) : base(context)
        {
        }

        public Chip(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ColorStateList ChipBackgroundColor { get; set; }

        public ColorStateList CloseIconTint { get; set; }

        public bool CloseIconVisible { get; set; }

        public void SetOnCloseIconClickListener(View.IOnClickListener listener) => closeIconClickListener = listener;

        // Stand-in only: the user taps the chip's close icon.
        public bool PerformCloseIconClick()
        {
            if (closeIconClickListener == null)
            {
                return false;
            }
            closeIconClickListener.OnClick(this);
            return true;
        }
    }

    public partial class ChipGroup : ViewGroup
    {
        public ChipGroup(Context context) : base(context)
        {
        }

        public ChipGroup(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }
}

namespace Android.Support.Design.Widget
{
    using View = Android.Views.View;

    public partial class CoordinatorLayout : ViewGroup
    {
        public CoordinatorLayout(Context context) : base(context)
        {
        }

        public CoordinatorLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected CoordinatorLayout(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // Reads app:layout_behavior as the support library does: a class name or a string resource holding one.
        public override ViewGroup.LayoutParams GenerateLayoutParams(IAttributeSet attrs)
        {
            // Only width, height, margins and layout_behavior are read here. The support library
            // also reads layout_gravity and layout_anchor from XML, so in this stub Gravity and
            // AnchorId keep their defaults unless code sets them.
            var @params = new LayoutParams(LayoutDimension(attrs, "layout_width"), LayoutDimension(attrs, "layout_height"));
            ReadMargins(attrs, @params);
            var behavior = attrs.GetAttributeValue(Android.Content.Res.ResourceReferences.AppNamespace, "layout_behavior");
            if (behavior != null)
            {
                @params.Behavior = CreateBehavior(behavior, attrs);
            }
            return @params;
        }

        private Behavior CreateBehavior(string value, IAttributeSet attrs)
        {
            if (value == "@string/bottom_sheet_behavior")
            {
                return new BottomSheetBehavior();
            }
            var name = value.StartsWith("@") ? Context.Resources.ResolveString(value) : value;
            name = name.Replace('$', '.').ToLowerInvariant();
            // The support library loads the exact Java class and puts the app package in front of
            // a name that starts with a dot. This stub instead takes the first loaded .NET
            // Behavior type whose full name equals the name, or ends with it, ignoring case. As in
            // the library, finding no class throws RuntimeException.
            var type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(SafeTypes)
                .FirstOrDefault(t => typeof(Behavior).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition
                    && (t.FullName.Replace('+', '.').ToLowerInvariant() == name || t.FullName.Replace('+', '.').ToLowerInvariant().EndsWith("." + name.TrimStart('.'))));
            if (type == null)
            {
                throw new Java.Lang.RuntimeException("Could not inflate Behavior subclass " + value);
            }
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            return ctor != null ? (Behavior)ctor.Invoke(new object[] { Context, attrs }) : (Behavior)Activator.CreateInstance(type);
        }

        private static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }

        public partial class Behavior : Java.Lang.Object
        {
            public Behavior()
            {
            }

            public Behavior(Context context, IAttributeSet attrs)
            {
            }

            protected Behavior(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }
        }

        public new partial class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }

            public Behavior Behavior { get; set; }

            public GravityFlags Gravity { get; set; }

            public int AnchorId { get; set; }
        }
    }

    public partial class BottomSheetBehavior : CoordinatorLayout.Behavior
    {
        public const int StateDragging = 1;
        public const int StateSettling = 2;
        public const int StateExpanded = 3;
        public const int StateCollapsed = 4;
        public const int StateHidden = 5;
        public const int StateHalfExpanded = 6;

        public BottomSheetBehavior()
        {
        }

        public BottomSheetBehavior(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        /// <summary>
        /// Any value is stored at once. The support library accepts only collapsed, expanded,
        /// half-expanded and, when hideable, hidden, and it moves the sheet into the new state over
        /// an animation.
        /// </summary>
        public int State { get; set; } = StateCollapsed;

        public int PeekHeight { get; set; }

        public bool Hideable { get; set; }

        public bool SkipCollapsed { get; set; }

        public static BottomSheetBehavior From(View view)
        {
            var @params = view.LayoutParameters as CoordinatorLayout.LayoutParams ?? throw new Java.Lang.IllegalArgumentException("The view is not a child of CoordinatorLayout");
            return @params.Behavior as BottomSheetBehavior ?? throw new Java.Lang.IllegalArgumentException("The view is not associated with BottomSheetBehavior");
        }
    }

    public partial class AppBarLayout : LinearLayout
    {
        public AppBarLayout(Context context) : base(context)
        {
        }

        public AppBarLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        // Nothing is measured, so there is nothing to scroll.
        public int TotalScrollRange => 0;

        public bool Expanded { get; private set; } = true;

        /// <summary>
        /// Only the flag changes here; the support library also moves the bar and may animate it.
        /// </summary>
        public void SetExpanded(bool expanded) => Expanded = expanded;
    }

    public partial class FloatingActionButton : ImageButton
    {
        public FloatingActionButton(Context context) : base(context)
        {
        }

        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void Show() => Show(null);

        public void Hide() => Hide(null);

        public void Show(OnVisibilityChangedListener listener)
        {
            Visibility = ViewStates.Visible;
            listener?.OnShown(this);
        }

        public void Hide(OnVisibilityChangedListener listener)
        {
            // The support library makes the button Gone rather than Invisible once its hide
            // animation ends. It also does nothing, and skips the listener, when the button is
            // already hidden. Here the listener is always called at once.
            Visibility = ViewStates.Invisible;
            listener?.OnHidden(this);
        }

        public abstract partial class OnVisibilityChangedListener : Java.Lang.Object
        {
            protected OnVisibilityChangedListener()
            {
            }

            protected OnVisibilityChangedListener(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public virtual void OnShown(FloatingActionButton fab)
            {
            }

            public virtual void OnHidden(FloatingActionButton fab)
            {
            }
        }
    }

    // Reads app:menu for its items; selecting an item (Menu.PerformIdentifierAction or SelectedItemId) raises NavigationItemSelected.
    public partial class BottomNavigationView : FrameLayout
    {
        private readonly MenuBuilder menu;
        private int selectedItemId;

        public BottomNavigationView(Context context) : this(context, null)
        {
        }

        public BottomNavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            menu = new MenuBuilder(context) { ItemSelected = Select };
            var menuRes = attrs?.GetAttributeValue(Android.Content.Res.ResourceReferences.AppNamespace, "menu");
            if (menuRes != null)
            {
                InflateMenu(Context.Resources.RequireReference(menuRes));
            }
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public IMenu Menu => menu;

        public int LabelVisibilityMode { get; set; } = Android.Support.Design.BottomNavigation.LabelVisibilityMode.LabelVisibilityAuto;

        public int SelectedItemId
        {
            get => selectedItemId;
            set => menu.PerformIdentifierAction(value, 0);
        }

        public void InflateMenu(int resId)
        {
            new MenuInflater(Context).Inflate(resId, menu);
            if (menu.Size() > 0 && selectedItemId == 0)
            {
                selectedItemId = menu.GetItem(0).ItemId;
                menu.GetItem(0).SetChecked(true);
            }
        }

        // Slides the bar out of sight (at once).
        public void HideWithTranslateAnimation() => TranslationY = Height;

        public void ShowWithTranslateAnimation() => TranslationY = 0;

        private bool Select(IMenuItem item)
        {
            var args = new NavigationItemSelectedEventArgs(true, item);
            NavigationItemSelected?.Invoke(this, args);
            if (NavigationItemSelected == null || args.Handled)
            {
                selectedItemId = item.ItemId;
                for (var i = 0; i < menu.Size(); i++)
                {
                    menu.GetItem(i).SetChecked(menu.GetItem(i) == item);
                }
                return true;
            }
            return false;
        }

        public partial class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem item)
            {
                Handled = handled;
                Item = item;
            }

            public bool Handled { get; set; }

            public IMenuItem Item { get; }
        }
    }

    // Reads app:menu and app:headerLayout; tapping an item (Menu.PerformIdentifierAction) raises NavigationItemSelected.
    public partial class NavigationView : FrameLayout
    {
        private readonly MenuBuilder menu;
        private readonly List<View> headers = new List<View>();

        public NavigationView(Context context) : this(context, null)
        {
        }

        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            menu = new MenuBuilder(context) { ItemSelected = Select };
            var header = attrs?.GetAttributeValue(Android.Content.Res.ResourceReferences.AppNamespace, "headerLayout");
            if (header != null)
            {
                InflateHeaderView(Context.Resources.RequireReference(header));
            }
            var menuRes = attrs?.GetAttributeValue(Android.Content.Res.ResourceReferences.AppNamespace, "menu");
            if (menuRes != null)
            {
                InflateMenu(Context.Resources.RequireReference(menuRes));
            }
        }

        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;

        public IMenu Menu => menu;

        public int HeaderCount => headers.Count;

        public void InflateMenu(int resId) => new MenuInflater(Context).Inflate(resId, menu);

        public View InflateHeaderView(int res)
        {
            var header = LayoutInflater.From(Context).Inflate(res, this, false);
            AddHeaderView(header);
            return header;
        }

        public void AddHeaderView(View view)
        {
            headers.Add(view);
            AddView(view);
        }

        public View GetHeaderView(int index) => index >= 0 && index < headers.Count ? headers[index] : null;

        public void SetCheckedItem(int id)
        {
            for (var i = 0; i < menu.Size(); i++)
            {
                menu.GetItem(i).SetChecked(menu.GetItem(i).ItemId == id);
            }
        }

        private bool Select(IMenuItem item)
        {
            var args = new NavigationItemSelectedEventArgs(true, item);
            NavigationItemSelected?.Invoke(this, args);
            return NavigationItemSelected != null && args.Handled;
        }

        public partial class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem)
            {
                Handled = handled;
                MenuItem = menuItem;
            }

            public bool Handled { get; set; }

            public IMenuItem MenuItem { get; }
        }
    }

    public partial class TextInputEditText : EditText
    {
        public TextInputEditText(Context context) : base(context)
        {
        }

        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }
    }

    public partial class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context) : base(context)
        {
        }

        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public string Error { get; set; }

        public bool ErrorEnabled { get; set; }

        public string Hint { get; set; }
    }

    // Tabs follow the view pager's adapter titles, each shown as a view; selecting a tab moves the pager.
    public partial class TabLayout : HorizontalScrollView
    {
        private readonly List<Tab> tabs = new List<Tab>();
        private Android.Support.V4.View.ViewPager viewPager;

        public TabLayout(Context context) : base(context)
        {
        }

        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public int TabCount => tabs.Count;

        public int SelectedTabPosition => viewPager?.CurrentItem ?? (tabs.Count > 0 ? 0 : -1);

        public Tab GetTabAt(int index) => index >= 0 && index < tabs.Count ? tabs[index] : null;

        public void SetupWithViewPager(Android.Support.V4.View.ViewPager pager) => SetupWithViewPager(pager, true);

        public void SetupWithViewPager(Android.Support.V4.View.ViewPager pager, bool autoRefresh)
        {
            viewPager = pager;
            RefreshTabs();
            if (pager != null && autoRefresh)
            {
                pager.AdapterDataChanged += (sender, args) => RefreshTabs();
            }
        }

        private void RefreshTabs()
        {
            tabs.Clear();
            var adapter = viewPager?.Adapter;
            for (var i = 0; i < (adapter?.Count ?? 0); i++)
            {
                tabs.Add(new Tab(this, i, adapter.GetPageTitleFormatted(i)?.ToString()));
            }

            // As on Android, each tab is a view showing its title; a touch selects it.
            RemoveAllViews();
            foreach (var tab in tabs)
            {
                var view = new TextView(Context) { Text = tab.Text };
                view.Click += (sender, args) => tab.Select();
                AddView(view);
            }
        }

        public sealed partial class Tab : Java.Lang.Object
        {
            private readonly TabLayout parent;

            internal Tab(TabLayout parent, int position, string text)
            {
                this.parent = parent;
                Position = position;
                Text = text;
            }

            public int Position { get; }

            public string Text { get; }

            public bool IsSelected => parent.SelectedTabPosition == Position;

            public void Select() => parent.viewPager?.SetCurrentItem(Position, true);
        }
    }

    public partial class BaseTransientBottomBar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2;
        public const int LengthShort = -1;
        public const int LengthLong = 0;

        private static BaseTransientBottomBar current;
        private readonly List<BaseCallback> callbacks = new List<BaseCallback>();
        private bool shown;
        private bool dismissed;

        protected BaseTransientBottomBar(ViewGroup parent, View content)
        {
            View = content;
            content.LayoutParameters = parent.GenerateLayoutParams(new XmlAttributeSet(new XmlAttribute[0], "snackbar"));
            Parent = parent;
        }

        public View View { get; }

        internal ViewGroup Parent { get; }

        public int Duration { get; set; }

        public bool IsShown => shown && !dismissed;

        public BaseTransientBottomBar AddCallback(BaseCallback callback)
        {
            callbacks.Add(callback);
            return this;
        }

        public BaseTransientBottomBar RemoveCallback(BaseCallback callback)
        {
            callbacks.Remove(callback);
            return this;
        }

        // Replaces the bar showing now (dismissed as consecutive); goes away by itself after its duration.
        public void Show()
        {
            if (shown)
            {
                return;
            }
            shown = true;
            var previous = current;
            current = this;
            previous?.DispatchDismiss(BaseCallback.DismissEventConsecutive);
            Parent.AddView(View);
            Recorded();
            foreach (var callback in callbacks.ToArray())
            {
                callback.OnShown(this);
            }
            var milliseconds = Duration == LengthShort ? 1500 : Duration == LengthLong ? 2750 : Duration;
            if (Duration != LengthIndefinite)
            {
                // The timeout dismissal runs in a thread-pool continuation, while the support
                // library runs it on the main thread. Here RemoveView and the OnDismissed
                // callbacks can therefore run off the UI thread.
                Task.Delay(milliseconds).ContinueWith(_ => DispatchDismiss(BaseCallback.DismissEventTimeout));
            }
        }

        public void Dismiss() => DispatchDismiss(BaseCallback.DismissEventManual);

        internal virtual void Recorded()
        {
        }

        internal void DispatchDismiss(int @event)
        {
            lock (callbacks)
            {
                if (dismissed || !shown)
                {
                    return;
                }
                dismissed = true;
            }
            if (current == this)
            {
                current = null;
            }
            Parent.RemoveView(View);
            foreach (var callback in callbacks.ToArray())
            {
                callback.OnDismissed(this, @event);
            }
        }

        public abstract partial class BaseCallback : Java.Lang.Object
        {
            public const int DismissEventSwipe = 0;
            public const int DismissEventAction = 1;
            public const int DismissEventTimeout = 2;
            public const int DismissEventManual = 3;
            public const int DismissEventConsecutive = 4;

            protected BaseCallback()
            {
            }

            protected BaseCallback(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public virtual void OnDismissed(Java.Lang.Object transientBottomBar, int e)
            {
            }

            public virtual void OnShown(Java.Lang.Object transientBottomBar)
            {
            }
        }
    }

    public sealed partial class Snackbar : BaseTransientBottomBar
    {
        private static readonly List<Snackbar> shownSnackbars = new List<Snackbar>();
        private readonly TextView messageView;
        private readonly Button actionView;

        private Snackbar(ViewGroup parent, LinearLayout content, TextView message, Button action) : base(parent, content)
        {
            messageView = message;
            actionView = action;
        }

        // Stand-in only: every snackbar shown so far, oldest first.
        public static IReadOnlyList<Snackbar> Shown
        {
            get
            {
                lock (shownSnackbars)
                {
                    return shownSnackbars.ToList();
                }
            }
        }

        public string Text => messageView.Text;

        public string ActionText => actionView.Text;

        // As the support library: the bar goes into the nearest CoordinatorLayout, else the window's content frame.
        public static Snackbar Make(View view, string text, int duration)
        {
            ViewGroup fallback = null;
            for (var current = view; current != null; current = current.Parent as View)
            {
                if (current is CoordinatorLayout coordinator)
                {
                    fallback = coordinator;
                    break;
                }
                if (current is FrameLayout frame)
                {
                    if (frame.Id == Android.Resource.Id.Content)
                    {
                        fallback = frame;
                        break;
                    }
                    fallback = frame;
                }
            }
            if (fallback == null)
            {
                throw new Java.Lang.IllegalArgumentException("No suitable parent found from the given view. Please provide a valid view.");
            }
            var content = new LinearLayout(view.Context);
            var message = new TextView(view.Context) { Text = text };
            var action = new Button(view.Context) { Visibility = ViewStates.Gone };
            content.AddView(message);
            content.AddView(action);
            return new Snackbar(fallback, content, message, action) { Duration = duration };
        }

        public Snackbar SetText(string message)
        {
            messageView.Text = message;
            return this;
        }

        public Snackbar SetAction(string text, Action<View> clickHandler)
        {
            actionView.Text = text;
            actionView.Visibility = string.IsNullOrEmpty(text) || clickHandler == null ? ViewStates.Gone : ViewStates.Visible;
            // Each call adds one more click handler, so actions set earlier still run on a tap.
            // The support library replaces the listener instead, and clears it when the text is
            // empty or the handler is null.
            actionView.Click += (sender, args) =>
            {
                clickHandler?.Invoke(actionView);
                DispatchDismiss(BaseCallback.DismissEventAction);
            };
            return this;
        }

        public Snackbar SetActionTextColor(int color)
        {
            actionView.SetTextColor(new Android.Graphics.Color(color));
            return this;
        }

        // Stand-in only: the user taps the action.
        public void PerformAction() => actionView.PerformClick();

        internal override void Recorded()
        {
            lock (shownSnackbars)
            {
                shownSnackbars.Add(this);
            }
        }
    }
}
