/*
 * Configures MvvmCross startup on Android. The constructor builds an Autofac container, and
 * MvvmCross later receives it as the IoC provider. The MainViewModel assembly is added to the
 * assemblies scanned for view models and value converters. The setup also supplies a custom views
 * container, presenter and top-activity tracker, a language converter, and named binding targets.
 * After base initialization it registers the application context and initializes the image loader
 * and message queue configuration.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Autofac;
using Autofac.Extras.MvvmCross;
using Com.Nostra13.Universalimageloader.Core;
using WELVIZO.Configuration;
using WELVIZO.Droid.Common.Bindings;
using WELVIZO.Droid.Common.Configuration;
using WELVIZO.Droid.Common.Configuration.NinjectConfig;
using WELVIZO.ViewModels;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Binding;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Support.V7.Preference;
using MvvmCross.IoC;
using MvvmCross.Localization;
using MvvmCross.Platforms.Android;
using MvvmCross.Platforms.Android.Core;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.ViewModels;

namespace WELVIZO.Droid
{
    [Preserve(AllMembers = true)]
    public class Setup : MvxAppCompatSetup<DroidApplicationSetup>
    {
        private readonly IContainer _container;

        public Setup()
        {
            // Modules are registered and the container built once per Setup instance;
            // CreateIocProvider wraps this same container.
            var containerBuilder = new DroidContainerDependencyInjectionConfig().RegisterModules();
            _container = containerBuilder.Build();
        }

        public override IEnumerable<Assembly> GetViewModelAssemblies()
        {
            // Base list plus the MainViewModel assembly; Distinct drops the duplicate if the base
            // already listed it, so each assembly appears once.
            var assemblies = base.GetViewModelAssemblies().ToList();
            assemblies.Add(typeof(MainViewModel).Assembly);
            return assemblies.Distinct();
        }

        protected override IEnumerable<Assembly> ValueConverterAssemblies
        {
            get
            {
                // Same merge as GetViewModelAssemblies, so converters defined alongside the view
                // models are discovered too.
                var assemblies = base.ValueConverterAssemblies.ToList();
                assemblies.Add(typeof(MainViewModel).Assembly);
                return assemblies.Distinct();
            }
        }

        protected override IMvxAndroidViewsContainer CreateViewsContainer(Context applicationContext)
        {
            return new AppMvxAndroidViewsContainer(applicationContext);
        }

        protected override void InitializeLastChance()
        {
            base.InitializeLastChance();
            // Runs after base initialization, registering a factory that returns the current
            // ApplicationContext for later resolution.
            Mvx.RegisterType(() => ApplicationContext);

            //Init ImageLoader for images download
            var imageLoaderConfiguration = ImageLoaderConfiguration.CreateDefault(ApplicationContext);
            // The image loader must be initialized before it downloads images; the default
            // configuration is built from the application context.
            ImageLoader.Instance.Init(imageLoaderConfiguration);
            MessageQueueConfiguration.Initialize();
        }

        protected override void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            base.FillValueConverters(registry);

            // AddOrOverwrite replaces any converter that base registration already put under the
            // name "Language".
            registry.AddOrOverwrite("Language", new MvxLanguageConverter());
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            // AppCompat and preference target factories are added first, then the base ones, then
            // the custom named bindings below.
            MvxAppCompatSetupHelper.FillTargetFactories(registry);
            MvxPreferenceSetupHelper.FillTargetFactories(registry);
            base.FillTargetFactories(registry);

            // Each name registered here becomes usable as a binding target in layouts for any
            // View.
            registry.RegisterCustomBindingFactory<View>("Ribbon", x => new MvxRibbonBackgroundBinding(x));

            registry.RegisterCustomBindingFactory<View>("BackgroundDrawableId", x => new MvxViewBackgroundDrawableIdBinding(x));

            registry.RegisterCustomBindingFactory<View>("BackgroundId", x => new MvxViewBackgroundIdBinding(x));

            registry.RegisterCustomBindingFactory<View>("IsCannedResponseLoading", x => new MvxItemLoadingBinding(x));
            // IsCannedResponseLoading and IsItemLoading both create MvxItemLoadingBinding, so
            // either name behaves identically.
            registry.RegisterCustomBindingFactory<View>("IsItemLoading", x => new MvxItemLoadingBinding(x));
            registry.RegisterCustomBindingFactory<View>("Loading", x => new MvxCustomItemLoadingBinding(x));

            // Restricted to ImageView, unlike the View-wide bindings around it.
            registry.RegisterCustomBindingFactory<ImageView>("Tint", x => new MvxImageViewTintColorBinding(x));

            registry.RegisterCustomBindingFactory<View>("RightMargin", x => new MvxRightMarginBinding(x));
        }

        protected override IMvxIoCProvider CreateIocProvider()
        {
            // All MvvmCross resolution goes through the Autofac container built in the
            // constructor.
            return new AutofacMvxIocProvider(_container);
        }

        protected override void RegisterDefaultSetupDependencies(IMvxIoCProvider iocProvider)
        {
            // The view-to-view-model name mapping is registered as a singleton before the base
            // default dependencies are registered.
            IMvxNameMapping nameMapping = CreateViewToViewModelNaming();
            Mvx.IoCProvider.RegisterSingleton(nameMapping);
            base.RegisterDefaultSetupDependencies(iocProvider);
        }

        protected override IMvxAndroidViewPresenter CreateViewPresenter()
        {
            // The presenter is given the Android view assemblies to locate views.
            return new MvxAppPresenter(AndroidViewAssemblies);
        }

        protected override IMvxAndroidCurrentTopActivity CreateAndroidCurrentTopActivity()
        {
            // The current top activity is tracked through the activity lifetime listener, resolved
            // as a singleton from IoC at this point.
            return new MvxLifecycleMonitorCurrentTopActivity(Mvx.IoCProvider.GetSingleton<IMvxAndroidActivityLifetimeListener>());
        }
    }
}
