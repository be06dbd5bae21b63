// Stand-in for MvvmCross (MvvmCross.Mvx): only the members WELVIZO calls.
using System;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static class Mvx
    {
        /// <summary>
        /// Here the property is set by MvxSetup.InitializePrimary; in MvvmCross it has no setter
        /// and reads the registered provider singleton.
        /// </summary>
        public static IMvxIoCProvider IoCProvider { get; internal set; }

        public static T Resolve<T>() where T : class => IoCProvider.Resolve<T>();

        public static object Resolve(Type type) => IoCProvider.Resolve(type);

        public static bool CanResolve<T>() where T : class => IoCProvider != null && IoCProvider.CanResolve<T>();

        public static bool TryResolve<T>(out T resolved) where T : class
        {
            resolved = null;
            return IoCProvider != null && IoCProvider.TryResolve(out resolved);
        }

        public static void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
            => IoCProvider.RegisterType(constructor);

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
            => IoCProvider.RegisterSingleton(instance);
    }
}
