/*
 * Plugs the Android PlatformSpecificDependenciesModule into the shared module provider by yielding
 * it as the only platform-specific module.
 */
using System.Collections.Generic;
using Autofac;
using WELVIZO.Configuration.NinjectConfig;
using WELVIZO.Droid.Common.Configuration.NinjectConfig.Modules;

namespace WELVIZO.Droid.Common.Configuration.NinjectConfig
{
    class DroidContainerDependencyInjectionConfig : ContainerDependencyModulesProvider
    {
        protected override IEnumerable<Module> GetPlatformSpecificModules()
        {
            yield return new PlatformSpecificDependenciesModule();
        }
    }
}
