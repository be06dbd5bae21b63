/*
 * Autofac module that registers every MvxViewModel subclass in this assembly and a single text
 * provider that draws on four resource sets.
 */
using Autofac;
using WELVIZO.Configuration.Services;
using WELVIZO.Resources;
using MvvmCross.Localization;
using MvvmCross.ViewModels;
using System.Reflection;
using System.Resources;

namespace WELVIZO.Configuration.NinjectConfig.Modules
{
    public class PortableDepenedenciesModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Each concrete type deriving from MvxViewModel is resolvable as itself, as
            // IMvxViewModel and as MvxViewModel. No lifetime is set, so every resolution builds a
            // new view model.
            builder.RegisterAssemblyTypes(typeof(PortableDepenedenciesModule).GetTypeInfo().Assembly)
                   .AssignableTo<MvxViewModel>()
                   .AsSelf()
                   .As<IMvxViewModel>()
                   .As<MvxViewModel>();

            builder.Register(s =>
            {
                ResourceManager[] resourceManagers =
                {
                        UserInterface.ResourceManager,
                        FilterUIResources.ResourceManager,
                        FilterDetailsResources.ResourceManager,
                        ServicesResponsesResources.ResourceManager,
                };
                return new MultipleProvidersResxTextProvider(resourceManagers);
            })
            .As<IMvxTextProvider>()
            .SingleInstance();
        }
    }
}
