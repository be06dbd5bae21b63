// Stand-in for MvvmCross's Android layer (MvvmCross.Platforms.Android.Views.Fragments): only the members WELVIZO calls.
using Android.Support.V4.App;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views.Fragments
{
    public interface IMvxFragmentView : IMvxBindingContextOwner, IMvxView
    {
        string UniqueImmutableCacheTag { get; }
    }

    // What every Mvx fragment does at each lifecycle step: a fragment without a view model loads
    // one for its view model type when created; the view model hears of each step.
    public static class MvxFragmentViewLifecycle
    {
        public static void OnCreate(IMvxFragmentView view, Fragment fragment)
        {
            MvxAndroidSetupSingleton.EnsureSingletonAvailable(global::Android.App.Application.Context).EnsureInitialized();
            if (view.ViewModel == null)
            {
                var viewModelType = MvxViewsContainer.FindViewModelType(view.GetType());
                if (viewModelType != null && !viewModelType.IsAbstract)
                {
                    var container = Mvx.IoCProvider.Resolve<IMvxAndroidViewsContainer>() as MvxAndroidViewsContainer;
                    view.ViewModel = container?.LoadViewModel(new MvxViewModelRequest(viewModelType), null);
                }
            }

            view.ViewModel?.ViewCreated();
        }

        public static void OnStart(IMvxFragmentView view) => view.ViewModel?.ViewAppearing();

        public static void OnResume(IMvxFragmentView view) => view.ViewModel?.ViewAppeared();

        public static void OnPause(IMvxFragmentView view) => view.ViewModel?.ViewDisappearing();

        public static void OnStop(IMvxFragmentView view) => view.ViewModel?.ViewDisappeared();

        public static void OnDestroy(IMvxFragmentView view, Fragment fragment)
            => view.ViewModel?.ViewDestroy(fragment.IsRemoving || fragment.Activity == null || fragment.Activity.IsFinishing);
    }
}
