// Stand-in for the Android support library v7 appcompat (Android.Support.V7.App, Android.Support.V7.View): only the members WELVIZO calls.
using System;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Views;

namespace Android.Support.V7.App
{
    using View = Android.Views.View;

    public partial class AppCompatActivity : FragmentActivity
    {
        private ActionBar supportActionBar;

        public AppCompatActivity()
        {
        }

        protected AppCompatActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ActionBar SupportActionBar => supportActionBar;

        // The toolbar becomes the action bar: its title follows the activity's, and its navigation button is the Home item.
        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            supportActionBar = toolbar == null ? null : new ActionBar(this, toolbar);
        }

        /// <summary>
        /// Always returns false and navigates nowhere. AppCompat's version starts the declared
        /// parent activity when the manifest names one, and then returns true.
        /// </summary>
        public virtual bool OnSupportNavigateUp() => false;

        protected override void OnTitleChanged(string title)
        {
            base.OnTitleChanged(title);
            if (supportActionBar != null)
            {
                supportActionBar.Title = title;
            }
        }
    }

    public partial class ActionBar : Java.Lang.Object
    {
        private readonly Android.Support.V7.Widget.Toolbar toolbar;

        internal ActionBar(AppCompatActivity activity, Android.Support.V7.Widget.Toolbar toolbar)
        {
            this.toolbar = toolbar;
            toolbar.NavigationClick += (sender, args) =>
            {
                if (DisplayHomeAsUpEnabled || HomeButtonEnabled)
                {
                    var menu = new MenuBuilder(activity);
                    var home = menu.Add(0, Android.Resource.Id.Home, 0, Title);
                    if (!activity.OnMenuItemSelected(0, home))
                    {
                        activity.OnSupportNavigateUp();
                    }
                }
            };
        }

        public string Title
        {
            get => toolbar.Title;
            set => toolbar.Title = value;
        }

        public string Subtitle
        {
            get => toolbar.Subtitle;
            set => toolbar.Subtitle = value;
        }

        public bool IsShowing { get; private set; } = true;

        public bool DisplayHomeAsUpEnabled { get; private set; }

        public bool DisplayShowHomeEnabled { get; private set; }

        public bool DisplayShowTitleEnabled { get; private set; } = true;

        public bool HomeButtonEnabled { get; private set; }

        public int HomeAsUpIndicator { get; private set; }

        public float Elevation { get; set; }

        /// <summary>
        /// These setters only record a value that callers can read back; the toolbar does not
        /// change. In AppCompat, turning on home-as-up shows a navigation icon on the toolbar, and
        /// setting the indicator replaces that icon.
        /// </summary>
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => DisplayHomeAsUpEnabled = showHomeAsUp;

        public void SetDisplayShowHomeEnabled(bool showHome) => DisplayShowHomeEnabled = showHome;

        public void SetDisplayShowTitleEnabled(bool showTitle) => DisplayShowTitleEnabled = showTitle;

        public void SetHomeButtonEnabled(bool enabled) => HomeButtonEnabled = enabled;

        public void SetHomeAsUpIndicator(int resId) => HomeAsUpIndicator = resId;

        /// <summary>
        /// Show and Hide only flip IsShowing. The toolbar-backed action bar in AppCompat also
        /// changes the toolbar's visibility.
        /// </summary>
        public void Show() => IsShowing = true;

        public void Hide() => IsShowing = false;
    }

    // Keeps the drawer and toolbar in step: the toolbar's navigation button opens the drawer.
    public partial class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.IDrawerListener
    {
        private readonly DrawerLayout drawerLayout;

        /// <summary>
        /// The activity and the two content-description resource ids are ignored here. The library
        /// uses those ids to set the accessibility description of the navigation button.
        /// </summary>
        public ActionBarDrawerToggle(Android.App.Activity activity, DrawerLayout drawerLayout, Android.Support.V7.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            this.drawerLayout = drawerLayout;
            toolbar.NavigationClick += (sender, args) =>
            {
                if (DrawerIndicatorEnabled)
                {
                    if (drawerLayout.IsDrawerOpen((int)GravityFlags.Start))
                    {
                        drawerLayout.CloseDrawer((int)GravityFlags.Start);
                    }
                    else
                    {
                        drawerLayout.OpenDrawer((int)GravityFlags.Start);
                    }
                }
            };
        }

        public bool DrawerIndicatorEnabled { get; set; } = true;

        // Stand-in only: whether the indicator shows the drawer as open (after SyncState or a drawer event).
        public bool ShowsOpen { get; private set; }

        public void SyncState() => ShowsOpen = drawerLayout.IsDrawerOpen((int)GravityFlags.Start);

        public void OnDrawerOpened(View drawerView) => ShowsOpen = true;

        public void OnDrawerClosed(View drawerView) => ShowsOpen = false;

        /// <summary>
        /// Left empty here. The library's toggle uses the slide offset to animate its
        /// hamburger-to-arrow icon.
        /// </summary>
        public void OnDrawerSlide(View drawerView, float slideOffset)
        {
        }

        public void OnDrawerStateChanged(int newState)
        {
        }
    }

    public partial class AppCompatDialog : Android.App.Dialog
    {
        public AppCompatDialog(Context context) : base(context)
        {
        }

        public AppCompatDialog(Context context, int theme) : base(context, theme)
        {
        }
    }

    public partial class AlertDialog : Android.App.AlertDialog
    {
        protected internal AlertDialog(Context context, int themeResId) : base(context, themeResId)
        {
        }

        public new partial class Builder : Java.Lang.Object
        {
            private readonly Android.App.AlertDialog.Builder inner;

            public Builder(Context context) : this(context, 0)
            {
            }

            public Builder(Context context, int themeResId)
            {
                inner = new Android.App.AlertDialog.Builder(context, themeResId);
            }

            public Context Context => inner.Context;

            public Builder SetTitle(string title) => Do(() => inner.SetTitle(title));

            public Builder SetTitle(int titleId) => Do(() => inner.SetTitle(titleId));

            public Builder SetMessage(string message) => Do(() => inner.SetMessage(message));

            public Builder SetMessage(int messageId) => Do(() => inner.SetMessage(messageId));

            public Builder SetIcon(int iconId) => Do(() => inner.SetIcon(iconId));

            public Builder SetView(View view) => Do(() => inner.SetView(view));

            public Builder SetView(int layoutResId) => Do(() => inner.SetView(layoutResId));

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Do(() => inner.SetPositiveButton(text, handler));

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Do(() => inner.SetNegativeButton(text, handler));

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Do(() => inner.SetNeutralButton(text, handler));

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => Do(() => inner.SetItems(items, handler));

            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) => Do(() => inner.SetSingleChoiceItems(items, checkedItem, handler));

            public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler) => Do(() => inner.SetMultiChoiceItems(items, checkedItems, handler));

            public Builder SetCancelable(bool cancelable) => Do(() => inner.SetCancelable(cancelable));

            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => Do(() => inner.SetOnCancelListener(listener));

            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => Do(() => inner.SetOnDismissListener(listener));

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(inner.Context, inner.ThemeResId);
                inner.Apply(dialog);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }

            private Builder Do(Action action)
            {
                action();
                return this;
            }
        }
    }

    public partial class AppCompatDialogFragment : DialogFragment
    {
        public AppCompatDialogFragment()
        {
        }

        protected AppCompatDialogFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override Android.App.Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState) => new AppCompatDialog(Activity, Theme);
    }
}

namespace Android.Support.V7.View
{
    public partial class ContextThemeWrapper : ContextWrapper
    {
        private Android.Content.Res.Resources.Theme theme;

        public ContextThemeWrapper(Context @base, int themeResId) : base(@base)
        {
            ThemeResId = themeResId;
        }

        public int ThemeResId { get; private set; }

        public override Android.Content.Res.Resources.Theme Theme => theme ?? (theme = Resources.NewTheme(ThemeResId));
    }
}
