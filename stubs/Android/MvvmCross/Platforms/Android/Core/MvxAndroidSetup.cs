// Stand-in for MvvmCross's Android layer (MvvmCross.Platforms.Android.Core): only the members WELVIZO calls.
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core;
using MvvmCross.Platforms.Android.Binding;
using MvvmCross.Platforms.Android.Presenters;
using MvvmCross.Platforms.Android.Views;
using MvvmCross.Plugin.PhoneCall;
using MvvmCross.Plugin.PhoneCall.Platforms.Android;
using MvvmCross.Plugin.PictureChooser;
using MvvmCross.Presenters;
using MvvmCross.UI;
using MvvmCross.Views;

namespace MvvmCross.Platforms.Android.Core
{
    // Adds the Android platform to the portable pipeline: application context, lifetime listener and
    // current top activity, views container, presenter, inline view dispatcher, native visibility and
    // colour, picture chooser, phone call, default Android target bindings and default binding names.
    public abstract class MvxAndroidSetup : MvxSetup
    {
        public Context ApplicationContext { get; private set; }

        public void PlatformInitialize(Context applicationContext)
        {
            ApplicationContext = applicationContext;
        }

        public virtual IEnumerable<Assembly> AndroidViewAssemblies => new[] { GetType().Assembly };

        public override IEnumerable<Assembly> GetViewAssemblies() => AndroidViewAssemblies;

        protected override void RegisterDefaultSetupDependencies(IoC.IMvxIoCProvider iocProvider)
        {
            base.RegisterDefaultSetupDependencies(iocProvider);
            var lifetimeMonitor = new MvxAndroidLifetimeMonitor();
            iocProvider.RegisterSingleton<IMvxAndroidActivityLifetimeListener>(lifetimeMonitor);
            iocProvider.RegisterSingleton(CreateAndroidCurrentTopActivity());
            iocProvider.RegisterSingleton<IMvxNativeVisibility>(new MvxAndroidVisibility());
            iocProvider.RegisterSingleton<IMvxNativeColor>(new MvxAndroidColor());
            // MvvmCross loads plugins such as the picture chooser and phone call through its
            // plugin manager; this stub registers them directly during setup.
            iocProvider.RegisterSingleton<IMvxPictureChooserTask>(new MvxPictureChooserTask());
            iocProvider.RegisterSingleton<IMvxPhoneCallTask>(new MvxPhoneCallTask(ApplicationContext));
        }

        protected virtual IMvxAndroidCurrentTopActivity CreateAndroidCurrentTopActivity()
            => new MvxLifecycleMonitorCurrentTopActivity(Mvx.IoCProvider.GetSingleton<IMvxAndroidActivityLifetimeListener>());

        protected sealed override IMvxViewsContainer CreateViewsContainer() => CreateViewsContainer(ApplicationContext);

        protected virtual IMvxAndroidViewsContainer CreateViewsContainer(Context applicationContext) => new MvxAndroidViewsContainer(applicationContext);

        protected override void InitializeViewsContainer()
        {
            var container = CreateViewsContainer();
            Mvx.IoCProvider.RegisterSingleton(container);
            Mvx.IoCProvider.RegisterSingleton((IMvxAndroidViewsContainer)container);
        }

        protected virtual IMvxAndroidViewPresenter CreateViewPresenter() => new MvxAndroidViewPresenter(AndroidViewAssemblies);

        protected override IMvxViewDispatcher CreateViewDispatcher()
        {
            var presenter = CreateViewPresenter();
            Mvx.IoCProvider.RegisterSingleton(presenter);
            Mvx.IoCProvider.RegisterSingleton<IMvxViewPresenter>(presenter);
            return new MvxAndroidViewDispatcher(presenter);
        }

        protected override void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
            base.FillTargetFactories(registry);
            MvxAndroidTargetBindings.Register(registry);
        }

        protected override void FillBindingNames(IMvxBindingNameRegistry registry)
        {
            base.FillBindingNames(registry);
            MvxAndroidTargetBindings.RegisterDefaultNames(registry);
        }
    }

    // Creates the setup of the registered type once and runs its pipeline once.
    public class MvxAndroidSetupSingleton
    {
        private static readonly object Lock = new object();
        private static System.Type _setupType;
        private static MvxAndroidSetupSingleton _instance;
        private bool _initialized;

        private MvxAndroidSetupSingleton(MvxAndroidSetup setup)
        {
            Setup = setup;
        }

        public MvxAndroidSetup Setup { get; }

        public static void RegisterSetupType<TMvxAndroidSetup>() where TMvxAndroidSetup : MvxAndroidSetup, new()
        {
            lock (Lock)
            {
                _setupType = typeof(TMvxAndroidSetup);
                _instance = null;
            }
        }

        public static MvxAndroidSetupSingleton EnsureSingletonAvailable(Context applicationContext)
        {
            lock (Lock)
            {
                if (_instance == null)
                {
                    if (_setupType == null)
                    {
                        throw new Exceptions.MvxException("No setup type registered: the application must derive from MvxAndroidApplication<TSetup, TApplication>.");
                    }

                    var setup = (MvxAndroidSetup)System.Activator.CreateInstance(_setupType);
                    setup.PlatformInitialize(applicationContext);
                    _instance = new MvxAndroidSetupSingleton(setup);
                }

                return _instance;
            }
        }

        public void EnsureInitialized()
        {
            lock (Lock)
            {
                if (_initialized)
                {
                    return;
                }

                _initialized = true;
                Setup.InitializePrimary();
                Setup.InitializeSecondary();
            }
        }
    }
}
