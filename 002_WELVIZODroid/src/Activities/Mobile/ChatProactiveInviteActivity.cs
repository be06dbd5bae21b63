/*
 * Shows the proactive chat invite screen and slides its save-changes bar in or out as the view
 * model's CanInviteUser flag changes. OnCreateView finds the bar views, binds CanSaveChanges to
 * that flag and sets the bar's starting state. After that, the CanSaveChanges setter drives the
 * animation. While a long operation sent by ProactiveInviteCommandBuilder runs, the added message
 * observer swaps the save button for the progress view.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using WELVIZO.Commands.Chat;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Extensions.ActionWrappers;
using WELVIZO.Droid.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Binding.BindingContext;

namespace WELVIZO.Droid.Activities.Mobile
{
    [Activity(
        WindowSoftInputMode = SoftInput.AdjustResize,
        ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait,
        Theme = "@style/mainActivityTheme")]
    [Register("com.melnetra.welvizo.activities.ChatProactiveInviteActivity")]
    public class ChatProactiveInviteActivity : BaseApplicationMvxActivity<ProactiveInviteChatViewModel, string>
    {
        private bool _canSaveChanges;
        private View saveChangesLayout;
        private View saveChangesProgress;
        private View saveChangesButton;

        public ChatProactiveInviteActivity()
        {
        }

        public ChatProactiveInviteActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        public override int LayoutId => Resource.Layout.activity_chat_proactiveinvite;

        protected override IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            // Passes on every observer from the base class, then adds one. Its lambdas read the
            // view fields when the observer runs, not when it is created, so they pick up the
            // views found in OnCreateView.
            foreach (var observer in base.GetMessageObservers())
            {
                yield return observer;
            }
            yield return new ReplaceViewOnLongOperationMessageObserver(() => saveChangesProgress,
                    () => saveChangesButton, true)
                {
                    SenderTypesThatShouldBeProccesed = new[]
                    {
                        typeof(ProactiveInviteCommandBuilder),
                    }
                };
        }

        protected override void OnCreateView(Android.OS.Bundle bundle)
        {
            base.OnCreateView(bundle);

            SetStatusBarMargins(Resource.Id.chat_proactive_invite_toolbar);

            // The views must be found before set.Apply below, because applying the binding can
            // call the CanSaveChanges setter, which uses saveChangesLayout.
            saveChangesLayout = FindViewById(Resource.Id.saveChanges_layout);
            saveChangesProgress = FindViewById(Resource.Id.saveChanges_progress);
            saveChangesButton = FindViewById<Button>(Resource.Id.saveChanges_button);

            this.SetupToolbar(GetString(Resource.String.globalSendSMSInvitationActivity_toolbar_title),
                Resource.Id.chat_proactive_invite_toolbar, true);


            var set = this.CreateBindingSet<ChatProactiveInviteActivity, ProactiveInviteChatViewModel>();

            set.Bind(this).For(x => x.CanSaveChanges).To(x => x.CanInviteUser);
            set.Apply();

            // Hidden unless inviting is already allowed; the delayed post moves it below its own
            // height so it can slide up later.
            saveChangesLayout.Alpha = _canSaveChanges ? 1f : 0f;
            // The 125 ms delay lets MeasuredHeight come from a layout pass. A bar 120 px tall is
            // then moved 120 px down, ready to slide up.
            saveChangesLayout.PostDelayed(new Action(() =>
            {
                if (!_canSaveChanges)
                    saveChangesLayout.TranslationY = saveChangesLayout.MeasuredHeight;
                
            }), 125);
        }

        public bool CanSaveChanges
        {
            get => _canSaveChanges;
            set
            {
                // Acts only on a real change, so repeated binding updates with the same value
                // start no animation. Alpha is set to 1 because the bar may still be transparent
                // from OnCreateView.
                if (_canSaveChanges != value)
                {
                    _canSaveChanges = value;

                    saveChangesLayout.Alpha = 1f;

                    saveChangesLayout.Post(new Action(() =>
                    {
                        // True slides the bar back to its resting place at 0. False slides it down
                        // by its own height. The move takes 275 ms.
                        var translation = value ? 0 : saveChangesLayout.MeasuredHeight;

                        saveChangesLayout.Animate()
                            .TranslationY(translation)
                            .SetInterpolator(new AccelerateDecelerateInterpolator())
                            .SetDuration(275L)
                            .Start();
                    }));
                }
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The toolbar's Home button closes this activity instead of passing the item on.
            if (item.ItemId == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }
}
