// Stand-in for MvvmCross's Android layer (MvvmCross.Platforms.Android.Views): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Views
{
    public interface IMvxAndroidView : IMvxView, IMvxBindingContextOwner
    {
    }

    public interface IMvxAndroidViewsContainer : IMvxViewsContainer
    {
        Intent GetIntentFor(MvxViewModelRequest request);

        IMvxViewModel Load(Intent intent, IMvxBundle savedState, Type viewModelTypeHint);
    }

    // Maps view models to the views found in the view assemblies (by the type of their ViewModel
    // property); an intent carries the view model by a child-cache key ("MvxSubViewModelKey") and
    // the request's parameter values (bundle "MvxLaunchData").
    public class MvxAndroidViewsContainer : MvxViewsContainer, IMvxAndroidViewsContainer
    {
        public const string SubViewModelKey = "MvxSubViewModelKey";
        public const string LaunchDataKey = "MvxLaunchData";

        public MvxAndroidViewsContainer(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        protected Context ApplicationContext { get; }

        public virtual Intent GetIntentFor(MvxViewModelRequest request)
        {
            var intent = new Intent(ApplicationContext, GetViewType(request.ViewModelType));
            if (request.ParameterValues != null)
            {
                // MvvmCross stores the whole request, serialized as one string, under this key;
                // this stub stores only the parameter values, one string entry each, in a bundle.
                var launchData = new Bundle();
                foreach (var pair in request.ParameterValues)
                {
                    launchData.PutString(pair.Key, pair.Value);
                }

                intent.PutExtra(LaunchDataKey, launchData);
            }

            if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null)
            {
                intent.PutExtra(SubViewModelKey, Mvx.IoCProvider.Resolve<IMvxChildViewModelCache>().Cache(instanceRequest.ViewModelInstance));
            }

            intent.AddFlags(ActivityFlags.NewTask);
            return intent;
        }

        public virtual IMvxViewModel Load(Intent intent, IMvxBundle savedState, Type viewModelTypeHint)
        {
            if (intent != null && intent.HasExtra(SubViewModelKey))
            {
                var key = intent.GetIntExtra(SubViewModelKey, 0);
                var cache = Mvx.IoCProvider.Resolve<IMvxChildViewModelCache>();
                var cached = cache.Get(key);
                cache.Remove(key);
                if (cached != null)
                {
                    return cached;
                }
            }

            // With no cached instance, the view model type comes only from the hint here;
            // MvvmCross reads it back from the serialized request in the intent.
            if (viewModelTypeHint == null || viewModelTypeHint.IsAbstract)
            {
                return null;
            }

            var parameters = new Dictionary<string, string>();
            var launchData = intent?.GetBundleExtra(LaunchDataKey);
            if (launchData != null)
            {
                foreach (var key in launchData.KeySet())
                {
                    parameters[key] = launchData.GetString(key);
                }
            }

            return ViewModelFromRequest(new MvxViewModelRequest(viewModelTypeHint) { ParameterValues = parameters }, savedState);
        }

        protected virtual IMvxViewModel ViewModelFromRequest(MvxViewModelRequest viewModelRequest, IMvxBundle savedState)
        {
            if (viewModelRequest is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null)
            {
                return instanceRequest.ViewModelInstance;
            }

            return Mvx.IoCProvider.Resolve<IMvxViewModelLoader>().LoadViewModel(viewModelRequest, savedState);
        }

        // Loads a view model for a request through the overridable ViewModelFromRequest.
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState) => ViewModelFromRequest(request, savedState);
    }

    public class MvxLifecycleMonitorCurrentTopActivity : IMvxAndroidCurrentTopActivity
    {
        private global::Android.App.Activity _activity;

        public MvxLifecycleMonitorCurrentTopActivity(IMvxAndroidActivityLifetimeListener listener)
        {
            listener.ActivityChanged += OnActivityChanged;
        }

        public global::Android.App.Activity Activity => _activity;

        private void OnActivityChanged(object sender, MvxActivityEventArgs args)
        {
            switch (args.ActivityEvent)
            {
                case MvxActivityEvent.Created:
                case MvxActivityEvent.Started:
                case MvxActivityEvent.Resumed:
                    _activity = args.Activity;
                    break;
                case MvxActivityEvent.Destroyed:
                    if (_activity == args.Activity)
                    {
                        _activity = null;
                    }

                    break;
            }
        }
    }
}
