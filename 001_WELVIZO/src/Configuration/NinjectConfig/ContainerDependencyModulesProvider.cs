/*
 * Builds an Autofac ContainerBuilder from three shared modules, followed by whatever modules the
 * platform subclass supplies. The builder is returned unbuilt, so the caller can add more
 * registrations before calling Build.
 */
using System.Collections.Generic;
using Autofac;
using WELVIZO.Configuration.NinjectConfig.Modules;

namespace WELVIZO.Configuration.NinjectConfig
{
    public abstract class ContainerDependencyModulesProvider
    {
        public virtual ContainerBuilder RegisterModules()
        {
            ContainerBuilder builder = new ContainerBuilder();
            builder.RegisterModule<PortableDepenedenciesModule>();
            builder.RegisterModule<PortableServicesDependenciesModule>();
            builder.RegisterModule<PortableHttpDependenciesModule>();
            // Platform modules are registered after the shared ones; Autofac lets a later
            // registration of a service win by default, so these can override portable defaults.
            foreach (var module in GetPlatformSpecificModules())
            {
                builder.RegisterModule(module);
            }

            return builder;
        }

        protected abstract IEnumerable<Module> GetPlatformSpecificModules();
    }
}
