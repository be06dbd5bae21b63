// Stand-in for MvvmCross (MvvmCross.Views): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.Exceptions;
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
    public abstract class MvxViewsContainer : IMvxViewsContainer
    {
        private readonly Dictionary<Type, Type> _bindingMap = new Dictionary<Type, Type>();

        public void Add(Type viewModelType, Type viewType) => _bindingMap[viewModelType] = viewType;

        /// <summary>
        /// Only the map is searched before throwing, unlike MvvmCross's container, which also asks
        /// its secondary and last-resort view finders.
        /// </summary>
        public Type GetViewType(Type viewModelType)
        {
            if (viewModelType != null && _bindingMap.TryGetValue(viewModelType, out var viewType))
            {
                return viewType;
            }

            throw new MvxException("View not found for " + viewModelType);
        }

        // Maps the view model type of every concrete view in the assemblies (the most derived
        // class type among its public ViewModel properties) to that view.
        public void AddAll(IEnumerable<Assembly> viewAssemblies)
        {
            // MvvmCross's AddAll takes a ready map of view model types to views, while this one
            // builds that map by scanning.
            foreach (var viewType in viewAssemblies.SelectMany(a => a.GetTypes()))
            {
                if (viewType.IsAbstract || viewType.ContainsGenericParameters || !typeof(IMvxView).IsAssignableFrom(viewType))
                {
                    continue;
                }

                var viewModelType = FindViewModelType(viewType);
                if (viewModelType != null)
                {
                    Add(viewModelType, viewType);
                }
            }
        }

        public static Type FindViewModelType(Type viewType)
        {
            Type found = null;
            for (var type = viewType; type != null; type = type.BaseType)
            {
                var property = type.GetProperty("ViewModel", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                var candidate = property?.PropertyType;
                if (candidate != null && candidate.IsClass && typeof(IMvxViewModel).IsAssignableFrom(candidate)
                    && (found == null || candidate.IsSubclassOf(found)))
                {
                    found = candidate;
                }
            }

            return found;
        }
    }
}
