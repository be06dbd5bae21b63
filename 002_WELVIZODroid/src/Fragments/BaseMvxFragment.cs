/*
 * Common base for the app's MvvmCross fragments. OnCreateView inflates the layout with binding
 * support, calls the OnCreateViewInflated hook, then builds a message-observer controller from
 * GetMessageObservers and starts it. OnPause stops the observers and OnResume restarts them, and
 * when ShouldRaiseViewModelLifeCycleEvents is true pause, resume and destroy are forwarded to the
 * view model. OnViewModelSet loads the view model once if it is not loaded yet. It also replaces
 * menu titles that carry a resource prefix with localized text.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using WELVIZO.Droid.Extensions;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Resources;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Base;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace WELVIZO.Droid.Fragments
{
    [Register("com.welvizo.droid.fragments.BaseMvxFragment")]
    public abstract class BaseMvxFragment<TViewModel, TInitParams> : MvxFragment<TViewModel>
        where TViewModel : BaseApplicationMvxViewModel<TInitParams>
        where TInitParams : class
    {
        private readonly int _layoutId;

        public BaseMvxFragment(int layoutId)
        {
            this._layoutId = layoutId;
        }

        public BaseMvxFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        { }

        /// <summary>
        /// Sealed so subclasses customise through OnCreateViewInflated; observers are built after
        /// that hook so any view fields they reference already exist.
        /// </summary>
        public sealed override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // attachToRoot is false: the container only supplies layout parameters, and the
            // framework attaches the returned view.
            var inflatedView = this.BindingInflate(_layoutId, container, false);

            OnCreateViewInflated(inflatedView, savedInstanceState);

            // A new controller is built on every view creation and replaces the one held before.
            MessageObservers = new MvxMessageObserversController(WELVIZO.Services.ServicesLocation.Messenger).AddObservers(GetMessageObservers());

            MessageObservers.StartObserving();

            return inflatedView;
        }

        /// <summary>
        /// Yields nothing; subclasses take the base result and append their own observers.
        /// </summary>
        protected virtual IEnumerable<IMvxMessageObserver> GetMessageObservers()
        {
            yield break;
        }

        protected WELVIZO.Messenging.Observers.Base.MvxMessageObserversController MessageObservers { get; private set; }

        /// <summary>
        /// async void, so the caller does not wait for Load to finish.
        /// </summary>
        public override async void OnViewModelSet()
        {
            base.OnViewModelSet();

            var viewModel = ViewModel;

            // Loads only when a view model is present, is not yet loaded and the subclass allows
            // loading.
            if (viewModel != null && viewModel.IsLoaded == false && this.ShouldLoadFragment)
                await viewModel.Load();
        }

        protected virtual void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        { }

        /// <summary>
        /// Subclasses return false to stop OnViewModelSet from loading the view model.
        /// </summary>
        protected virtual bool ShouldLoadFragment => true;

        /// <summary>
        /// Subclasses return false to keep pause, resume and dispose calls away from the view
        /// model.
        /// </summary>
        protected virtual bool ShouldRaiseViewModelLifeCycleEvents => true;

        public override void OnPause()
        {
            base.OnPause();

            if (ShouldRaiseViewModelLifeCycleEvents)
                ViewModel?.Paused();

            // MessageObservers stays null until OnCreateView has run, hence the null check.
            MessageObservers?.StopObserving();
        }

        public override void OnResume()
        {
            base.OnResume();

            if (ShouldRaiseViewModelLifeCycleEvents)
                ViewModel?.Resumed();

            MessageObservers?.StartObserving();
        }

        public override void OnDestroy()
        {
            base.OnDestroy();

            if (ShouldRaiseViewModelLifeCycleEvents)
                ViewModel?.Dispose();
        }

        /// <summary>
        /// Walks the menu recursively, submenus before the item's own title. A title such as
        /// "from_resource_Settings" is replaced with the UserInterface resource string for the key
        /// "Settings"; other titles are left unchanged.
        /// </summary>
        public void TranslateMenuItemsUsingTitleFromModel(IMenu menu)
        {
            for (int i = 0; i < menu.Size(); i++)
            {
                var item = menu.GetItem(i);

                if (item.HasSubMenu)
                {
                    this.TranslateMenuItemsUsingTitleFromModel(item.SubMenu);
                }

                var itemTitle = item.TitleFormatted?.ToString();

                if (!string.IsNullOrWhiteSpace(itemTitle) && itemTitle.StartsWith("from_resource_", StringComparison.InvariantCultureIgnoreCase))
                {
                    menu.GetItem(i).SetTitle(UserInterface.ResourceManager.GetString(itemTitle.Replace("from_resource_", string.Empty)));
                }
            }
        }
    }
}
