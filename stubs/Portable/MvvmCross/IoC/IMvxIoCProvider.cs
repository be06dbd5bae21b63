// Stand-in for MvvmCross (MvvmCross.IoC): only the members WELVIZO calls.
using System;

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        bool CanResolve<T>() where T : class;

        bool CanResolve(Type type);

        T Resolve<T>() where T : class;

        object Resolve(Type type);

        bool TryResolve<T>(out T resolved) where T : class;

        bool TryResolve(Type type, out object resolved);

        T GetSingleton<T>() where T : class;

        T Create<T>() where T : class;

        void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class;

        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;

        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;

        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;

        object IoCConstruct(Type type);

        T IoCConstruct<T>() where T : class;

        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
    }

    /// <summary>
    /// This stub's class is empty; MvvmCross's property injector has members that fill an object's
    /// resolvable properties from the container.
    /// </summary>
    public class MvxPropertyInjector
    {
    }
}
