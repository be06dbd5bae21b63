/*
 * Shows the user profile and tints its log-off button to reflect online state. After inflation it
 * finds the avatar and log-off button, then binds the view model's IsOnline to the fragment's
 * IsOnline, whose setter applies the tint. Once the view exists it sets up the host activity's
 * action bar and sets the toolbar title in a posted callback. A message observer rotates the
 * log-off button and shows its progress view while the user-status toggle command runs.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using WELVIZO.Commands;
using WELVIZO.Commands.ProfileVM;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.Common.Imaging;
using WELVIZO.Droid.Extensions;
using WELVIZO.Messenging;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Resources;
using WELVIZO.ViewModels;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Plugin.Color.Platforms.Android;

namespace WELVIZO.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame, false, AddToBackStack = false, EnterAnimation = Resource.Animation.enter_from_right, ExitAnimation = Resource.Animation.exit_to_left)]
    public class ProfileFragment : BaseMvxFragment<ProfileViewModel, string>
    {
        public ProfileFragment() : base(Resource.Layout.ProfileFragment) { }

        public ProfileFragment(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        private View _activityContentView;
        private ImageView _logoffButton;

        public bool IsOnline
        {
            get
            {
                return _isOnline;
            }

            // Needs _logoffButton to be assigned already; true tints it with ChattingColor and
            // false with OfflineColor.
            set
            {
                _isOnline = value;

                var color = value ? ApplicationColorResources.ChattingColor.ToNativeColor() : ApplicationColorResources.OfflineColor.ToNativeColor();
                this._logoffButton.SetColorFilter(color);
            }
        }

        private bool _isOnline;

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            var activity = this.Activity as MainActivity;

            // Up and home buttons are enabled only on non-tablet devices; when the host is not a
            // MainActivity these calls do nothing.
            activity?.SupportActionBar?.SetDisplayHomeAsUpEnabled(!activity.IsRunningOnTabletDevice());
            activity?.SupportActionBar?.SetHomeButtonEnabled(!activity.IsRunningOnTabletDevice());
            activity?.SupportActionBar?.SetDisplayShowTitleEnabled(true);

            activity?.SetActionbarDrawerToggle();

            if (activity != null)
            {
                // The content view is looked up once and kept for later calls.
                if (_activityContentView == null)
                {
                    _activityContentView = activity.FindViewById(Android.Resource.Id.Content);
                }

                // Posting the title change puts it on the content view's queue, so it runs after
                // the current work; a null resource string becomes empty.
                _activityContentView.Post(() =>
                {
                    activity.ToolbarTitle = UserInterface.More_Profile ?? string.Empty;
                });
            }
        }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);

            var avatarImageView = inflatedView.FindViewById<AvatarView>(Resource.Id.avatar);
            avatarImageView.InitialsTextColor = Color.Black;

            // Must be found before bindingSet.Apply, because applying the binding can push the
            // first IsOnline value into the setter that tints this button.
            this._logoffButton = inflatedView.FindViewById<ImageView>(Resource.Id.logof_button);

            var bindingSet = this.CreateBindingSet<ProfileFragment, ProfileViewModel>();
            {
                bindingSet.Bind(this).For(x => x.IsOnline).To(x => x.IsOnline);
            }

            bindingSet.Apply();
        }

        protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            foreach (var item in base.GetMessageObservers())
            {
                yield return item;
            }

            // The views are looked up through this.View only when the observer calls the lambdas;
            // only messages from ToggleUserStatusCommandBuilder<string> are handled.
            yield return new RotateAroundCenterLongRunningAsyncOperation(() => this.View.FindViewById<ImageView>(Resource.Id.logof_button),
                                                                         () => this.View.FindViewById(Resource.Id.logof_button_communication_progress))
            {
                SenderTypesThatShouldBeProccesed = new List<System.Type>() { typeof(ToggleUserStatusCommandBuilder<string>) }
            };
        }
    }
}
