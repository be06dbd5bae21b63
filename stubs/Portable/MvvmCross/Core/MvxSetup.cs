// Stand-in for MvvmCross (MvvmCross.Core.MvxSetup): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Autofac;
using Autofac.Extras.MvvmCross;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Converters;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.Visibility;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Core
{
    // The portable setup pipeline. InitializePrimary: IoC provider, Mvx.IoCProvider, default
    // dependencies. InitializeSecondary: app (created, registered, initialized), views container,
    // view dispatcher, view lookup, value converters, target factories, default binding names,
    // InitializeLastChance.
    public abstract class MvxSetup
    {
        public virtual void InitializePrimary()
        {
            var iocProvider = CreateIocProvider();
            Mvx.IoCProvider = iocProvider;
            iocProvider.RegisterSingleton(iocProvider);
            RegisterDefaultSetupDependencies(iocProvider);
        }

        public virtual void InitializeSecondary()
        {
            var app = CreateApp();
            Mvx.IoCProvider.RegisterSingleton(app);
            app.Initialize();
            InitializeViewsContainer();
            InitializeViewDispatcher();
            InitializeViewLookup();
            FillValueConverters(Mvx.IoCProvider.Resolve<IMvxValueConverterRegistry>());
            FillTargetFactories(Mvx.IoCProvider.Resolve<IMvxTargetBindingFactoryRegistry>());
            FillBindingNames(Mvx.IoCProvider.Resolve<IMvxBindingNameRegistry>());
            InitializeLastChance();
        }

        /// <summary>
        /// The default container here is Autofac's provider over an empty built container, whereas
        /// MvvmCross's own setup creates its MvxIoCProvider.
        /// </summary>
        protected virtual IMvxIoCProvider CreateIocProvider() => new AutofacMvxIocProvider(new ContainerBuilder().Build());

        // The messenger (as the Messenger plugin does), the view-model loader and locator (the
        // app's, asked lazily), the navigation service and the binding registries.
        protected virtual void RegisterDefaultSetupDependencies(IMvxIoCProvider iocProvider)
        {
            iocProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            iocProvider.RegisterSingleton<IMvxViewModelLocator>(() => Mvx.IoCProvider.Resolve<IMvxApplication>().FindViewModelLocator());
            iocProvider.RegisterSingleton<IMvxViewModelLoader>(new MvxViewModelLoader());
            iocProvider.RegisterSingleton<IMvxNavigationService>(() => new MvxNavigationService(Mvx.IoCProvider.Resolve<IMvxViewModelLoader>()));

            var converters = new MvxValueConverterRegistry();
            iocProvider.RegisterSingleton<IMvxValueConverterRegistry>(converters);
            iocProvider.RegisterSingleton<IMvxValueConverterLookup>(converters);
            iocProvider.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(new MvxTargetBindingFactoryRegistry());
            var names = new MvxBindingNameRegistry();
            iocProvider.RegisterSingleton<IMvxBindingNameRegistry>(names);
            iocProvider.RegisterSingleton<IMvxBindingNameLookup>(names);
            iocProvider.RegisterSingleton<IMvxBinder>(new MvxFromTextBinder());
            iocProvider.RegisterSingleton<IMvxChildViewModelCache>(new MvxChildViewModelCache());
        }

        protected virtual IMvxNameMapping CreateViewToViewModelNaming() => new MvxPostfixAwareViewToViewModelNameMapping("View", "ViewController");

        public virtual IEnumerable<Assembly> GetViewModelAssemblies() => new[] { Mvx.IoCProvider.Resolve<IMvxApplication>().GetType().Assembly };

        public virtual IEnumerable<Assembly> GetViewAssemblies() => new[] { GetType().Assembly };

        protected virtual IEnumerable<Assembly> ValueConverterAssemblies => GetViewModelAssemblies().Concat(GetViewAssemblies()).Distinct();

        protected abstract IMvxApplication CreateApp();

        protected abstract IMvxViewsContainer CreateViewsContainer();

        protected abstract IMvxViewDispatcher CreateViewDispatcher();

        protected virtual void InitializeViewsContainer() => Mvx.IoCProvider.RegisterSingleton(CreateViewsContainer());

        protected virtual void InitializeViewDispatcher()
        {
            var dispatcher = CreateViewDispatcher();
            Mvx.IoCProvider.RegisterSingleton(dispatcher);
            Mvx.IoCProvider.RegisterSingleton<Base.IMvxMainThreadDispatcher>(dispatcher);
        }

        protected virtual void InitializeViewLookup()
        {
            if (Mvx.IoCProvider.Resolve<IMvxViewsContainer>() is MvxViewsContainer container)
            {
                container.AddAll(GetViewAssemblies());
            }
        }

        // Registers every concrete IMvxValueConverter with a parameterless constructor found in
        // ValueConverterAssemblies under its name without the "Mvx" head and the "ValueConverter"
        // or "Converter" tail; then the Visibility plugin's converters.
        protected virtual void FillValueConverters(IMvxValueConverterRegistry registry)
        {
            foreach (var type in ValueConverterAssemblies.SelectMany(a => a.GetTypes()))
            {
                if (type.IsAbstract || type.ContainsGenericParameters || !typeof(IMvxValueConverter).IsAssignableFrom(type)
                    || type.GetConstructor(Type.EmptyTypes) == null)
                {
                    continue;
                }

                registry.AddOrOverwrite(ConverterName(type), (IMvxValueConverter)Activator.CreateInstance(type));
            }

            registry.AddOrOverwrite("Visibility", new MvxVisibilityValueConverter());
            registry.AddOrOverwrite("InvertedVisibility", new MvxInvertedVisibilityValueConverter());
        }

        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }

        protected virtual void FillBindingNames(IMvxBindingNameRegistry registry)
        {
        }

        protected virtual void InitializeLastChance()
        {
        }

        public static string ConverterName(Type converterType)
        {
            var name = converterType.Name;
            if (name.StartsWith("Mvx", StringComparison.Ordinal))
            {
                name = name.Substring(3);
            }

            foreach (var tail in new[] { "ValueConverter", "Converter" })
            {
                if (name.EndsWith(tail, StringComparison.Ordinal) && name.Length > tail.Length)
                {
                    return name.Substring(0, name.Length - tail.Length);
                }
            }

            return name;
        }
    }
}
