// Stand-in for the Android support library v4 (Android.Support.V4.App.Fragment): the fragment lifecycle, driven by its FragmentManager.
using System;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public partial class Fragment : Java.Lang.Object
    {
        internal const int Initializing = 0;
        internal const int Created = 1;
        internal const int ActivityCreated = 2;
        internal const int Started = 3;
        internal const int Resumed = 4;

        private FragmentManager childFragmentManager;
        private bool hasOptionsMenu;

        public Fragment()
        {
        }

        protected Fragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // Stand-in only: where the fragment is in its lifecycle (0 initializing … 4 resumed, as the support library counts).
        public int State { get; internal set; }

        public FragmentActivity Activity { get; internal set; }

        public Context Context => Activity;

        public FragmentManager FragmentManager { get; internal set; }

        public Fragment ParentFragment { get; internal set; }

        public FragmentManager ChildFragmentManager => childFragmentManager ?? (childFragmentManager = new FragmentManager(Activity, this) { HostState = ChildState() });

        internal FragmentManager ChildManagerOrNull => childFragmentManager;

        public View View { get; internal set; }

        public Bundle Arguments { get; set; }

        public string Tag { get; internal set; }

        // The container view id the fragment was added to (0 when it has none).
        public int Id { get; internal set; }

        public bool IsAdded { get; internal set; }

        public bool IsDetached { get; internal set; }

        public bool IsHidden { get; internal set; }

        public bool IsRemoving { get; internal set; }

        public bool IsResumed => State >= Resumed;

        public bool IsVisible => IsAdded && !IsHidden && View != null && View.IsAttachedToWindow && View.Visibility == ViewStates.Visible;

        /// <summary>
        /// Always false in this stub. The support library gives true for a fragment that was
        /// inflated from a fragment tag in a layout.
        /// </summary>
        public bool IsInLayout => false;

        /// <summary>
        /// Always false in this stub. The support library gives true once the fragment manager has
        /// saved its state.
        /// </summary>
        public bool IsStateSaved => false;

        public bool RetainInstance { get; set; }

        public bool MenuVisibility { get; private set; } = true;

        public void SetMenuVisibility(bool menuVisible) => MenuVisibility = menuVisible;

        public bool UserVisibleHint { get; set; } = true;

        internal int BackStackNesting { get; set; }

        public bool HasOptionsMenu
        {
            get => hasOptionsMenu;
            set
            {
                if (hasOptionsMenu != value)
                {
                    hasOptionsMenu = value;
                    if (IsAdded && !IsHidden)
                    {
                        Activity?.InvalidateOptionsMenu();
                    }
                }
            }
        }

        public Resources Resources => RequireContext().Resources;

        public LayoutInflater LayoutInflater => LayoutInflater.From(Activity);

        public string GetString(int resId) => Resources.GetString(resId);

        public FragmentActivity RequireActivity() => Activity ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to an activity.");

        public Context RequireContext() => Context ?? throw new Java.Lang.IllegalStateException("Fragment " + this + " not attached to a context.");

        public void StartActivity(Intent intent) => RequireActivity().StartActivity(intent);

        public virtual void OnAttach(Context context)
        {
        }

        public virtual void OnAttachFragment(Fragment childFragment)
        {
        }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

        public virtual void OnViewCreated(View view, Bundle savedInstanceState)
        {
        }

        public virtual void OnActivityCreated(Bundle savedInstanceState)
        {
        }

        public virtual void OnViewStateRestored(Bundle savedInstanceState)
        {
        }

        public virtual void OnStart()
        {
        }

        public virtual void OnResume()
        {
        }

        public virtual void OnPause()
        {
        }

        public virtual void OnStop()
        {
        }

        public virtual void OnDestroyView()
        {
        }

        public virtual void OnDestroy()
        {
        }

        public virtual void OnDetach()
        {
        }

        public virtual void OnHiddenChanged(bool hidden)
        {
        }

        public virtual void OnSaveInstanceState(Bundle outState)
        {
        }

        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
        }

        public virtual void OnPrepareOptionsMenu(IMenu menu)
        {
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [Android.Runtime.GeneratedEnum] Android.Content.PM.Permission[] grantResults)
        {
        }

        // The state children may reach: no further than this fragment itself.
        internal int ChildState() => State;

        public override string ToString() => GetType().Name + "{" + Handle.ToString("x") + (Id != 0 ? " id=0x" + Id.ToString("x") : string.Empty) + (Tag != null ? " " + Tag : string.Empty) + "}";
    }

    public partial class FragmentActivity : Android.App.Activity
    {
        private FragmentManager supportFragmentManager;

        public FragmentActivity()
        {
        }

        protected FragmentActivity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FragmentManager SupportFragmentManager => supportFragmentManager ?? (supportFragmentManager = new FragmentManager(this, null));

        public virtual void OnAttachFragment(Fragment fragment)
        {
        }

        public virtual void SupportInvalidateOptionsMenu() => InvalidateOptionsMenu();

        // Pops the fragment back stack first; with nothing to pop the activity finishes.
        public override void OnBackPressed()
        {
            if (SupportFragmentManager.PopBackStackImmediate())
            {
                return;
            }
            base.OnBackPressed();
        }

        public override bool OnMenuItemSelected(int featureId, IMenuItem item)
        {
            // This stub ignores featureId and sends every item the activity leaves unhandled to
            // the fragments' options-item dispatch. FragmentActivity in the support library does
            // this only for the options panel, sends context menu items to its context-item
            // dispatch, and returns false for other features.
            return base.OnMenuItemSelected(featureId, item) || SupportFragmentManager.DispatchOptionsItemSelected(item);
        }

        internal override void DispatchFragments(Android.App.ActivityState state)
        {
            SupportFragmentManager.DispatchActivityState(state);
        }

        internal override void DispatchFragmentsCreateOptionsMenu(IMenu menu)
        {
            SupportFragmentManager.DispatchCreateOptionsMenu(menu, MenuInflater);
        }
    }
}
