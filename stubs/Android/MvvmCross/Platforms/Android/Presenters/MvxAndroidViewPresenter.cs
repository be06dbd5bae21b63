// Stand-in for MvvmCross's Android layer (MvvmCross.Platforms.Android.Presenters): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters.Attributes;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Presenters;
using MvvmCross.Presenters.Attributes;
using MvvmCross.ViewModels;

namespace MvvmCross.Platforms.Android.Presenters
{
    public interface IMvxAndroidViewPresenter : IMvxViewPresenter
    {
    }

    // Activities: an intent for the view (the view model instance kept in the child cache, its key
    // in the intent) started from the current activity, or from the application context.
    public class MvxAndroidViewPresenter : MvxAttributeViewPresenter, IMvxAndroidViewPresenter
    {
        private readonly List<Activity> _liveActivities = new List<Activity>();

        public MvxAndroidViewPresenter(IEnumerable<Assembly> androidViewAssemblies)
        {
            AndroidViewAssemblies = androidViewAssemblies;
            var listener = Mvx.IoCProvider.Resolve<IMvxAndroidActivityLifetimeListener>();
            listener.ActivityChanged += OnActivityChanged;
        }

        protected IEnumerable<Assembly> AndroidViewAssemblies { get; }

        protected virtual Activity CurrentActivity => Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;

        protected IMvxAndroidViewsContainer AndroidViewsContainer => Mvx.IoCProvider.Resolve<IMvxAndroidViewsContainer>();

        protected IReadOnlyList<Activity> LiveActivities => _liveActivities;

        /// <summary>
        /// Only activity presentation is registered here; MvvmCross also registers fragment, dialog
        /// fragment and view pager attributes, so views that need those cannot be shown through
        /// this stub.
        /// </summary>
        public override void RegisterAttributeTypes()
        {
            AttributeTypesToActionsDictionary.Add(typeof(MvxActivityPresentationAttribute), new MvxPresentationAttributeAction
            {
                ShowAction = (view, attribute, request) => ShowActivity(view, (MvxActivityPresentationAttribute)attribute, request),
                CloseAction = (viewModel, attribute) => CloseActivity(viewModel, (MvxActivityPresentationAttribute)attribute)
            });
        }

        /// <summary>
        /// Every view gets an activity attribute here, fragments included; MvvmCross picks the
        /// attribute kind from the view type.
        /// </summary>
        public override MvxBasePresentationAttribute CreatePresentationAttribute(Type viewModelType, Type viewType)
            => new MvxActivityPresentationAttribute { ViewType = viewType, ViewModelType = viewModelType };

        protected virtual Task<bool> ShowActivity(Type view, MvxActivityPresentationAttribute attribute, MvxViewModelRequest request)
        {
            ShowIntent(CreateIntentForRequest(request));
            return Task.FromResult(true);
        }

        protected virtual Intent CreateIntentForRequest(MvxViewModelRequest request) => AndroidViewsContainer.GetIntentFor(request);

        protected virtual void ShowIntent(Intent intent)
        {
            var context = (Context)CurrentActivity ?? global::Android.App.Application.Context;
            context.StartActivity(intent);
        }

        protected virtual Task<bool> CloseActivity(IMvxViewModel viewModel, MvxActivityPresentationAttribute attribute)
        {
            var activity = FindActivityOf(viewModel);
            if (activity == null)
            {
                return Task.FromResult(false);
            }

            activity.Finish();
            return Task.FromResult(true);
        }

        protected Activity FindActivityOf(IMvxViewModel viewModel)
        {
            if ((CurrentActivity as IMvxAndroidView)?.ViewModel == viewModel)
            {
                return CurrentActivity;
            }

            return _liveActivities.LastOrDefault(a => (a as IMvxAndroidView)?.ViewModel == viewModel && !a.IsFinishing);
        }

        protected virtual void OnActivityChanged(object sender, MvxActivityEventArgs args)
        {
            if (args.ActivityEvent == MvxActivityEvent.Created && !_liveActivities.Contains(args.Activity))
            {
                _liveActivities.Add(args.Activity);
            }
            else if (args.ActivityEvent == MvxActivityEvent.Destroyed)
            {
                _liveActivities.Remove(args.Activity);
            }
        }
    }
}
