using System;
using System.Collections.Generic;
using MvvmCross.ViewModels;

namespace WELVIZO.Droid.Common.Configuration.Helpers
{
    /// <summary>
    /// View models that are not built the default way, by type, with the function that makes one.
    /// </summary>
    public class MvxCustomViewModelResolverContainer
    {
        private readonly Dictionary<Type, Func<IMvxViewModel>> _resolvers = new Dictionary<Type, Func<IMvxViewModel>>();

        public bool HasRegisteredCustomViewModelResolver(Type viewModelType) => _resolvers.ContainsKey(viewModelType);

        public IMvxViewModel ResolveViewModel(Type viewModelType) => _resolvers[viewModelType]();
    }
}
