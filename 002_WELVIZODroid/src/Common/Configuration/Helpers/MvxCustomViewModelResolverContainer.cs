using System;
using System.Collections.Generic;
using System.Linq;
using Android.Support.V7.App;
using Autofac;
using Autofac.Core;
using Autofac.Extras.MvvmCross;
using WELVIZO.Droid.Common.Extensions;
using WELVIZO.ViewModels.Menu;
using WELVIZO.ViewModels.Menu.Chat;
using WELVIZO.ViewModels.Tickets.Filter;
using WELVIZO.ViewModels.Visitors;
using WELVIZO.ViewModels.Visitors.DetailsTabs;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace WELVIZO.Droid.Common.Configuration.Helpers
{
    /// <summary>
    /// View models that are not built the default way, by type, with the function that makes one.
    /// </summary>
    public class MvxCustomViewModelResolverContainer
    {
        private readonly Dictionary<Type, Func<IMvxViewModel>> _resolvers = new Dictionary<Type, Func<IMvxViewModel>>();

        public MvxCustomViewModelResolverContainer()
        {
            // Menus and the filter picker act on the screen that opens them: the view model of
            // that screen is handed to their constructor.
            foreach (var viewModelType in new[] { typeof(ChatFileMenuViewModel), typeof(ChatMoreMenuViewModel), typeof(ChatTranslationMenuViewModel), typeof(CannedResponseMoreMenuViewModel), typeof(AddAttachmentMenuViewModel), typeof(PickFilterViewModel) })
            {
                _resolvers.Add(viewModelType, () => ResolveForScreen(viewModelType));
            }

            // The visitor details tabs show the parts their host holds.
            _resolvers.Add(typeof(VisitorDetailsGeneralViewModel), () => ScreenViewModels().OfType<VisitorDetailsViewModel>().First().General);
            _resolvers.Add(typeof(VisitorDetailsCallHistoryViewModel), () => ScreenViewModels().OfType<VisitorDetailsViewModel>().First().CallHistory);
            _resolvers.Add(typeof(VisitorDetailsNavHistoryViewModel), () => ScreenViewModels().OfType<VisitorDetailsViewModel>().First().NavHistory);
            _resolvers.Add(typeof(VisitorDetailsNotesViewModel), () => ScreenViewModels().OfType<VisitorDetailsViewModel>().First().Notes);
        }

        public bool HasRegisteredCustomViewModelResolver(Type viewModelType) => _resolvers.ContainsKey(viewModelType);

        public IMvxViewModel ResolveViewModel(Type viewModelType) => _resolvers[viewModelType]();

        private static IMvxViewModel ResolveForScreen(Type viewModelType)
        {
            var screen = ScreenViewModels().ToList();
            var scope = ((AutofacMvxIocProvider)Mvx.IoCProvider).LifetimeScope;
            return (IMvxViewModel)scope.Resolve(viewModelType, new ResolvedParameter(
                (parameter, context) => screen.Any(parameter.ParameterType.IsInstanceOfType),
                (parameter, context) => screen.First(parameter.ParameterType.IsInstanceOfType)));
        }

        /// <summary>
        /// The view models of the visible fragments of the activity in front, then its own.
        /// </summary>
        private static IEnumerable<IMvxViewModel> ScreenViewModels()
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity as AppCompatActivity;
            return activity.SupportFragmentManager.GetAllFragments().Where(x => x != null && x.IsVisible).OfType<IMvxView>()
                .Concat(new[] { activity as IMvxView })
                .Where(x => x?.ViewModel != null)
                .Select(x => x.ViewModel);
        }
    }
}
