/*
 * Hosts the main portrait screen. It sets up the toolbar and its tappable title, and an animated
 * progress line sized to the display width. It passes push-notification data from the launching
 * intent, and from any later intent, to a handler that also clears it. A builder creates the
 * navigation controller, which is then initialized with this activity. On phones, a drawer toggle
 * can be rebuilt on request. Each back-stack change asks the topmost fragment outside an ignore
 * list to configure the top bar.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Droid.Common.Extensions;
using WELVIZO.Droid.Common.Views;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Fragments;
using WELVIZO.Droid.Fragments.CallLogs;
using WELVIZO.Droid.Fragments.Knowledge;
using WELVIZO.Droid.Fragments.VisitorDetails;
using WELVIZO.Droid.ViewControllers;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Tickets;
using System;
using System.Collections.Generic;
using System.Linq;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using WELVIZO.ViewModels.Tickets.Filter;

namespace WELVIZO.Droid.Activities
{
    [Register("com.example.welvizo.activities.MainActivity")]
    [Activity(
        ScreenOrientation = ScreenOrientation.Portrait,
        WindowSoftInputMode = SoftInput.AdjustPan,
        ClearTaskOnLaunch = true,
        LaunchMode = LaunchMode.SingleTask,
        Theme = "@style/mainActivityTheme",
        HardwareAccelerated = true
    )]
    public class MainActivity : BaseApplicationMvxActivity<MainViewModel, string>
    {
        /// <summary>
        /// Kept so the previous toggle can be detached before a new one is attached, so drawer
        /// listeners do not pile up across calls.
        /// </summary>
        private ActionBarDrawerToggle _activeActionBarDrawerToggle;
        public DrawerLayout DrawerLayout { get; internal set; }
        public AutoRefreshProgressBarController AutoRefreshProgressBarController { get; private set; }
        private const string SelectedTabBundleKey = "SelectedTabBundleKey";
        private Toolbar toolbar;
        private TextView toolbarText;
        private INavigationViewController navigationViewController;

        public MainActivity() { }

        public MainActivity(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }

        /// <summary>
        /// The getter reads the toolbar's built-in title, while the setter prefers the custom title
        /// TextView. When that view exists, the getter does not return the value just set.
        /// </summary>
        public string ToolbarTitle
        {
            get
            {
                return toolbar?.Title;
            }
            set
            {
                if (toolbarText != null)
                {
                    toolbarText.Text = value;
                }
                else if (toolbar != null)
                {
                    toolbar.Title = value;
                }
            }
        }

        public override int LayoutId { get { return Resource.Layout.MainActivity; } }

        protected override void OnCreateView(Bundle bundle)
        {
            base.OnCreateView(bundle);

            SetStatusBarMargins(Resource.Id.imageViewCaseBackgroundSlider);
            SetStatusBarMargins(Resource.Id.animatedLine);

            // The display width in pixels goes to the progress controller. For example, a
            // 1080-pixel-wide screen passes 1080 as size.X.
            var size = new Point();
            WindowManager.DefaultDisplay.GetSize(size);

            AutoRefreshProgressBarController = new AutoRefreshProgressBarController(FindViewById(Resource.Id.animatedLine), size.X);

            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbarText = toolbar.FindViewById<TextView>(Resource.Id.toolbar_title);
            this.SetupToolbar(string.Empty);

            // The custom title exists only in some layouts; when present, tapping it opens the
            // filter picker through the view model.
            if (toolbarText != null)
            {
                toolbarText.SetOnClickListener(new ActionBasedOnClickListener(() => ViewModel.ShowViewModel<PickFilterViewModel>()));
            }

            OverridePendingTransition(Resource.Animation.SlideInFromRight, Resource.Animation.SlideOutFromLeft);
            Intent intent = Intent;
            if (intent != null)
            {
                intent.TryHandleAndClearPushIntentData();
            }

            this.navigationViewController = new NavigationViewControllerBuilder()
                .Build(this);
            // Runs last, after the toolbar fields are assigned, so the navigation controller can
            // use them during initialization.
            navigationViewController.Initialize(this);
        }

        /// <summary>
        /// With SingleTask launch mode, a running instance receives later launches here instead of
        /// in OnCreate, so push data must be handled here too.
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);
            if (intent != null)
            {
                intent.TryHandleAndClearPushIntentData();
            }
        }

        public void SetActionbarDrawerToggle()
        {
            // Tablet layouts get no drawer toggle, and any existing toggle is left in place.
            if (this.IsRunningOnTabletDevice())
                return;

            if (_activeActionBarDrawerToggle != null)
            {
                DrawerLayout.RemoveDrawerListener(_activeActionBarDrawerToggle);
            }

            // With no drawer layout or toolbar, the old toggle is still removed but no replacement
            // is made.
            if (DrawerLayout != null && toolbar != null)
            {
                _activeActionBarDrawerToggle = new ActionBarDrawerToggle(this, DrawerLayout, toolbar, Resource.String.drawer_open, Resource.String.drawer_close);
                DrawerLayout.AddDrawerListener(_activeActionBarDrawerToggle);
                DrawerLayout.CloseDrawers();
                // SyncState is posted so it runs after the current layout pass, letting the
                // toolbar icon match the drawer's closed state.
                DrawerLayout.Post(() =>
                {
                    _activeActionBarDrawerToggle?.SyncState();
                });
            }
        }

        public void SetShadowUnderToolbar(bool isShadowEnabled)
        {
            if (toolbar?.Parent is AppBarLayout appbar)
            {
                // Sets the app bar's elevation to 2 pixels or 0; if the toolbar's parent is not an
                // AppBarLayout, nothing changes.
                appbar.Elevation = isShadowEnabled ? 2 : 0;
            }
        }

        protected override void SupportFragmentManagerOnBackStackChanged(object sender, EventArgs e)
        {
            base.SupportFragmentManagerOnBackStackChanged(sender, e);
            var fragments = SupportFragmentManager.GetAllFragments();

            // Fragments of these types never configure the top bar, so they are skipped when
            // looking for the fragment that should.
            var typesToIgnore = new List<Type>()
            {
                typeof(DepartmentListFragment),
                typeof(PickOperatorFragment),
                typeof(PickOperatorListFragment),
                typeof(VisitorListFragment),

                typeof(CallLogListFragment),
                typeof(KnowledgeListFragment),

                typeof(Activities.Tablet.Details.CallbackDetailsGeneralFragment),
                typeof(Activities.Tablet.Details.CallbackDetailsHistoryFragment),
                typeof(Activities.Tablet.Details.CallbackDetailsNotesFragment),

                typeof(VisitorDetailsGeneralFragment),
                typeof(VisitorDetailsCallHistoryFragment),
                typeof(VisitorDetailsNavHistoryFragment),
                typeof(VisitorDetailsNotesFragment)
            };

            // Only the last non-ignored fragment is considered. If it does not implement
            // ITopBarFragment, the cast yields null and no setup runs, even when an earlier
            // fragment implements it.
            var lastFragement = fragments.LastOrDefault(x => !typesToIgnore.Contains(x.GetType())) as ITopBarFragment;
            lastFragement?.SetupTopBar();
        }
    }
}
