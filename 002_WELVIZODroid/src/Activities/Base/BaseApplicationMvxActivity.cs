/*
 * Provides the shared Android activity base for MvvmCross screens bound to a
 * BaseApplicationMvxViewModel. OnCreate runs a fixed sequence: make sure the MvvmCross setup is
 * ready, run the BeforeContentSet hook, inflate LayoutId, register the message observers, await
 * the view model's Load, then call OnCreateView. OnResume and OnPause keep the observers and the
 * view model's paused state in step with the activity, and OnDestroy disposes the view model once
 * the activity finishes. Back presses go through BackStackHandlers first, and permission results
 * are split between the phone-call permission and the permissions plugin.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using WELVIZO.Commands.Chat;
using WELVIZO.Droid.Common.Views;
using WELVIZO.Droid.Extensions;
using WELVIZO.Droid.Messenging.Observers;
using WELVIZO.Droid.Services.PhoneCall;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Services;
using WELVIZO.Services.Call;
using WELVIZO.Services.Messaging;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Base.Note;
using WELVIZO.ViewModels.Chat;
using MvvmCross;
using MvvmCross.Droid.Support.V7.AppCompat;
using Plugin.Permissions;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using WELVIZO.Resources;
using Plugin.Permissions.Abstractions;
using Permission = Android.Content.PM.Permission;

namespace WELVIZO.Droid.Activities.Base {
    public interface IElementWithAddNote {
        void ShowAddNote(AddNoteViewModel<Model.Navigation.IdNavigationData> model);
    }
    public interface ITranscriptChatView {
        void ShowTranscriptChat(TranscriptChatViewModel viewModel);
        void HideTranscriptChat(TranscriptChatViewModel viewModel);
    }
    [Register("com.melnetra.welvizo.activities.base.BaseApplicationMvxActivity")]
    public abstract class BaseApplicationMvxActivity<TViewModel, TInitParams> : MvxAppCompatActivity<TViewModel> 
        where TViewModel : BaseApplicationMvxViewModel<TInitParams>
        where TInitParams : class {

        /// <summary>
        /// Layout resource that OnCreate passes to SetContentView; each subclass supplies it.
        /// </summary>
        public abstract int LayoutId { get; }
        /// <summary>
        /// Created in OnCreate, so it is null before then; OnResume and OnPause use ?. and do
        /// nothing while it is null.
        /// </summary>
        protected MvxMessageObserversController MessageObservers;
        /// <summary>
        /// OnBackPressed checks these in list order; subclasses add handlers, and the first one
        /// that returns true consumes the press.
        /// </summary>
        protected readonly IList<IBackStackHandler> BackStackHandlers = new List<IBackStackHandler>();
        public BaseApplicationMvxActivity() { }
        public BaseApplicationMvxActivity(IntPtr ptr, Android.Runtime.JniHandleOwnership ownership) : base(ptr, ownership) { }
        /// <summary>
        /// Declared async void, so Android gets control back at the await; if Load does not finish
        /// at once, OnCreateView may run after OnStart or OnResume.
        /// </summary>
        protected sealed override async void OnCreate(Bundle bundle) {
            MvvmCross.Platforms.Android.Core.MvxAndroidSetupSingleton.EnsureSingletonAvailable(ApplicationContext).EnsureInitialized();
            // Runs before base.OnCreate and SetContentView, so overrides can change the window
            // before any content exists.
            BeforeContentSet(bundle);
            if ((int)Build.VERSION.SdkInt >= 21)
                Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            base.OnCreate(bundle);
            SetContentView(this.LayoutId);
            // Must come after SetContentView, because GetMessageObservers looks up LayoutRootId
            // and SnackBarLayoutId in the inflated layout.
            MessageObservers = new MvxMessageObserversController(ServicesLocation.Messenger).AddObservers(GetMessageObservers());
            await ViewModel.Load();
            // Subclass hook that runs only after Load has finished, so the view model's data is
            // already loaded.
            OnCreateView(bundle);
        }
        protected virtual void BeforeContentSet(Bundle bundle) {
            //stay blank
        }
        /// <summary>
        /// A title such as from_resource_Save becomes the string for key Save. The key is looked up
        /// in UserInterface, then FilterUIResources, then FilterDetailsResources, then
        /// ServicesResponsesResources, and the first non-null result is used. Submenus are handled
        /// recursively before their parent item's own title.
        /// </summary>
        public void TranslateMenuItemsUsingTitleFromModel(IMenu menu) {
            for (var i = 0; i < menu.Size(); i++) {
                var menuItem = menu.GetItem(i);
                if (menuItem.HasSubMenu)
                    TranslateMenuItemsUsingTitleFromModel(menuItem.SubMenu);
                var title = menuItem.TitleFormatted?.ToString();
                // Items whose title is empty or lacks the prefix keep their title; the prefix
                // check ignores case.
                if (string.IsNullOrWhiteSpace(title) || !title.StartsWith("from_resource_", StringComparison.CurrentCultureIgnoreCase))
                    continue;
                var resourceKey = title.Replace("from_resource_", string.Empty);
                menu.GetItem(i).SetTitle(UserInterface.ResourceManager.GetString(resourceKey) ?? 
                    FilterUIResources.ResourceManager.GetString(resourceKey) ??
                    FilterDetailsResources.ResourceManager.GetString(resourceKey) ?? ServicesResponsesResources.ResourceManager.GetString(resourceKey));
            }
        }
        protected virtual IEnumerable<IMvxMessageObserver> GetMessageObservers() {
            yield return new MessageDialogObserver(new WeakReference<AppCompatActivity>(this));
            yield return new QuestionDialogMessageObserver(new WeakReference<AppCompatActivity>(this));
            yield return new AlerterToastMessageObserver(() => FindViewById<View>(SnackBarLayoutId));
            yield return new SnackbarWithUndoMessageObserver(() => FindViewById<View>(SnackBarLayoutId));
            foreach (var observer in BlockViewOnAsyncLongOperationMessageObserver.BuildObservers(FindViewById<ViewGroup>(LayoutRootId))) {
                observer.SenderTypesThatShouldBeIgnored = new List<Type>() { typeof(SendMessageCommandBuilder), typeof(InviteChatUserCommandBuilder) };
                yield return observer;
            }
        }
        protected virtual void OnCreateView(Bundle bundle) { }
        public virtual int LayoutRootId => 2131296280;
        public virtual int SnackBarLayoutId => LayoutRootId;
        protected override void OnResume() {
            base.OnResume();
            // Observers start before the view model is resumed; OnPause reverses this order.
            this.MessageObservers?.StartObserving();
            if (ViewModel != null && ViewModel.IsPaused)
                (ViewModel as BaseApplicationMvxViewModel<TInitParams>)?.Resumed();
            SnackbarMessageViewController.Instance.ResendToasts();
        }
        protected virtual void SupportFragmentManagerOnBackStackChanged(object sender, EventArgs e) { }
        protected override void OnPause() {
            base.OnPause();
            if (ViewModel != null && !ViewModel.IsPaused)
                (ViewModel as BaseApplicationMvxViewModel<TInitParams>)?.Paused();
            this.MessageObservers?.StopObserving();
        }
        protected override void OnDestroy() {
            base.OnDestroy();
            // The view model is disposed only when the activity is finishing, not when it is
            // destroyed for any other reason.
            if (IsFinishing)
                (ViewModel as BaseApplicationMvxViewModel<TInitParams>)?.Dispose();
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) {
            // This request code is handled here and is not passed on to the permissions plugin.
            // Any Granted entry counts as granted, so an empty result array counts as denied.
            if (requestCode == 1954) {
                var phoneCallPermission = Mvx.IoCProvider.Resolve<IPhoneCallStatePermission>() as PhoneCallPermission;
                if (grantResults.Contains(Permission.Granted))
                    phoneCallPermission.OnPermissionGranted();
                else
                    phoneCallPermission.OnPermissionDenied();
                return;
            }
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }
        public override void OnBackPressed() {
            foreach (var backStackHandler in BackStackHandlers)
                if (backStackHandler.OnBackPressed())
                    return;
            base.OnBackPressed();
        }
        public override bool DispatchTouchEvent(MotionEvent ev) {
            var view = CurrentFocus;
            // On Up or Move while an EditText has focus, focus is always cleared; the keyboard is
            // hidden only when the touch falls outside that field.
            if (ev.Action == MotionEventActions.Up || ev.Action == MotionEventActions.Move) {
                var touchTargetIsEditText = false;
                if (view as EditText != null) {
                    int[] coordinates = { 0, 0 };
                    view.GetLocationOnScreen(coordinates);
                    // Converts the screen touch point into the field's parent coordinates. A field
                    // at screen x 100 with Left 20 and RawX 150 gives X 70, which is then checked
                    // against Left and Right.
                    var X = ev.RawX + view.Left - coordinates[0];
                    var Y = ev.RawY + view.Top - coordinates[1];
                    touchTargetIsEditText = X < view.Left || X > view.Right || Y < view.Top || Y > view.Bottom;
                }
                if (view as EditText != null)
                    view.ClearFocus();
                if (touchTargetIsEditText)
                    this.HideKeyboard();
                }
            return base.DispatchTouchEvent(ev);
        }
        protected void SetStatusBarMargins(int forResourceId) {
            var view = FindViewById(forResourceId);
            if (view == null)
                return;
            var layoutParams = (view.LayoutParameters as ViewGroup.MarginLayoutParams);
            layoutParams.TopMargin = this.GetStatuBarHeight();
            view.LayoutParameters = layoutParams;
        }
    }
}
