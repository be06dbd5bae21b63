// Stand-in for MvvmCross (MvvmCross.Binding.Binders): only the members WELVIZO calls.
using System;
using System.Collections.Generic;

namespace MvvmCross.Binding.Binders
{
    public interface IMvxBindingNameLookup
    {
        string DefaultFor(Type type);
    }

    public interface IMvxBindingNameRegistry
    {
        void AddOrOverwrite(Type type, string name);
    }

    // The default target name of a type is the one registered for it or its nearest base type.
    public class MvxBindingNameRegistry : IMvxBindingNameLookup, IMvxBindingNameRegistry
    {
        private readonly Dictionary<Type, string> _names = new Dictionary<Type, string>();

        public void AddOrOverwrite(Type type, string name) => _names[type] = name;

        public string DefaultFor(Type type)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                if (_names.TryGetValue(current, out var name))
                {
                    return name;
                }
            }

            return null;
        }
    }
}
