// Stand-in for Autofac.Extras.MvvmCross (AutofacMvxIocProvider): only the members WELVIZO calls.
using System;
using System.Linq;
using Autofac.Core;
using MvvmCross.IoC;

namespace Autofac.Extras.MvvmCross
{
    // Registrations made after the container was built are added to the container itself
    // (ContainerBuilder.Update), so components built earlier can depend on them.
    public class AutofacMvxIocProvider : IMvxIoCProvider
    {
        private readonly object _lock = new object();
        private readonly IContainer _scope;

        /// <summary>
        /// The container is taken without a null check, whereas Autofac's provider throws
        /// ArgumentNullException for a null container.
        /// </summary>
        public AutofacMvxIocProvider(IContainer container)
        {
            _scope = container;
        }

        public ILifetimeScope LifetimeScope => _scope;

        public bool CanResolve<T>() where T : class => _scope.IsRegistered<T>();

        public bool CanResolve(Type type) => _scope.IsRegistered(type);

        public T Resolve<T>() where T : class => _scope.Resolve<T>();

        public object Resolve(Type type) => _scope.Resolve(type);

        public bool TryResolve<T>(out T resolved) where T : class => _scope.TryResolve(out resolved);

        public bool TryResolve(Type type, out object resolved) => _scope.TryResolve(type, out resolved);

        public T GetSingleton<T>() where T : class => _scope.Resolve<T>();

        public T Create<T>() where T : class => _scope.Resolve<T>();

        public void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class
            => Register(b => b.Register(c => constructor()).As<TInterface>().ExternallyOwned());

        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom
            => Register(b => b.RegisterType<TTo>().As<TFrom>());

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class
            => Register(b => b.RegisterInstance(theObject).As<TInterface>().ExternallyOwned());

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class
            => Register(b => b.Register(c => theConstructor()).As<TInterface>().SingleInstance().ExternallyOwned());

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => RegisterSingleton<TInterface>(() => IoCConstruct<TType>());

        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        public object IoCConstruct(Type type)
        {
            if (_scope.IsRegistered(type))
            {
                return _scope.Resolve(type);
            }

            foreach (var constructor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = constructor.GetParameters();
                var arguments = new object[parameters.Length];
                var resolvedAll = true;
                for (var i = 0; i < parameters.Length && resolvedAll; i++)
                {
                    resolvedAll = _scope.TryResolve(parameters[i].ParameterType, out arguments[i]);
                }

                if (resolvedAll)
                {
                    return constructor.Invoke(arguments);
                }
            }

            throw new DependencyResolutionException($"No public constructor of {type.FullName} has parameters that all resolve.");
        }

        private void Register(Action<ContainerBuilder> configuration)
        {
            lock (_lock)
            {
                var builder = new ContainerBuilder();
                configuration(builder);
#pragma warning disable CS0618 // Update is what this library does with late registrations.
                builder.Update(_scope);
#pragma warning restore CS0618
            }
        }
    }
}
