// Stand-in for MvvmCross (MvvmCross.Binding.Bindings.Target.Construction): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using MvvmCross.Binding.Extensions;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public class MvxTypeAndNamePair
    {
        public MvxTypeAndNamePair(Type type, string name)
        {
            Type = type;
            Name = name;
        }

        public Type Type { get; }

        public string Name { get; }
    }

    public interface IMvxPluginTargetBindingFactory
    {
        IEnumerable<MvxTypeAndNamePair> SupportedTypes { get; }

        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public interface IMvxTargetBindingFactory
    {
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }

    public interface IMvxTargetBindingFactoryRegistry : IMvxTargetBindingFactory
    {
        void RegisterFactory(IMvxPluginTargetBindingFactory factory);
    }

    public class MvxCustomBindingFactory<TTarget> : IMvxPluginTargetBindingFactory where TTarget : class
    {
        private readonly string _targetName;
        private readonly Func<TTarget, IMvxTargetBinding> _targetBindingCreator;

        public MvxCustomBindingFactory(string targetName, Func<TTarget, IMvxTargetBinding> targetBindingCreator)
        {
            _targetName = targetName;
            _targetBindingCreator = targetBindingCreator;
        }

        public IEnumerable<MvxTypeAndNamePair> SupportedTypes => new[] { new MvxTypeAndNamePair(typeof(TTarget), _targetName) };

        /// <summary>
        /// In this stub, a target that is not a TTarget reaches the creator as null. MvvmCross
        /// instead logs an error and returns null without calling the creator.
        /// </summary>
        public IMvxTargetBinding CreateBinding(object target, string targetName) => _targetBindingCreator(target as TTarget);
    }

    // Target side, in order: a factory registered for the target's type (or a base type or
    // interface) and the name; else a public event (runs the bound command); else a public
    // property set by reflection.
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<(Type, string), IMvxPluginTargetBindingFactory> _factories
            = new Dictionary<(Type, string), IMvxPluginTargetBindingFactory>();

        public void RegisterFactory(IMvxPluginTargetBindingFactory factory)
        {
            foreach (var pair in factory.SupportedTypes)
            {
                _factories[(pair.Type, pair.Name)] = factory;
            }
        }

        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            var targetType = target.GetType();
            for (var type = targetType; type != null; type = type.BaseType)
            {
                if (_factories.TryGetValue((type, targetName), out var factory))
                {
                    return factory.CreateBinding(target, targetName);
                }
            }

            foreach (var type in targetType.GetInterfaces())
            {
                if (_factories.TryGetValue((type, targetName), out var factory))
                {
                    return factory.CreateBinding(target, targetName);
                }
            }

            var eventInfo = targetType.FindEventInfo(targetName);
            if (eventInfo != null)
            {
                return new MvxEventHandlerEventInfoTargetBinding(target, eventInfo);
            }

            var propertyInfo = targetType.FindPropertyInfo(targetName);
            return propertyInfo != null ? new MvxPropertyInfoTargetBinding(target, propertyInfo) : null;
        }
    }

    public static class MvxTargetBindingFactoryRegistryExtensions
    {
        public static void RegisterCustomBindingFactory<TView>(this IMvxTargetBindingFactoryRegistry registry, string customName, Func<TView, IMvxTargetBinding> creator)
            where TView : class
            => registry.RegisterFactory(new MvxCustomBindingFactory<TView>(customName, creator));
    }
}
