// Stand-in for MvvmCross (MvvmCross.ViewModels): only the members WELVIZO calls.
using System;
using MvvmCross.Navigation.EventArguments;

namespace MvvmCross.ViewModels
{
    public interface IMvxViewModelLocator
    {
        IMvxViewModel Load(Type viewModelType, IMvxBundle parameterValues, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);
    }

    public interface IMvxViewModelLocatorCollection
    {
        IMvxViewModelLocator FindViewModelLocator(MvxViewModelRequest request = null);
    }

    // Constructs through the IoC provider, reloads saved state, then runs Start and Prepare.
    public class MvxDefaultViewModelLocator : IMvxViewModelLocator
    {
        /// <summary>
        /// navigationArgs is never read here, so a cancelled navigation still runs Start and
        /// Prepare, unlike MvvmCross's locator, which stops the lifecycle early when the navigation
        /// is cancelled.
        /// </summary>
        public virtual IMvxViewModel Load(Type viewModelType, IMvxBundle parameterValues, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
        {
            var viewModel = (IMvxViewModel)Mvx.IoCProvider.IoCConstruct(viewModelType);
            if (savedState != null)
            {
                viewModel.ReloadState(savedState);
            }

            viewModel.Start();
            viewModel.Prepare();
            return viewModel;
        }
    }

    public interface IMvxViewModelLoader
    {
        IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);

        IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null);
    }

    // Loads through the registered locator (the app's), hands over the parameter, then starts
    // Initialize and keeps it in InitializeTask.
    public class MvxViewModelLoader : IMvxViewModelLoader
    {
        public IMvxViewModel LoadViewModel(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
        {
            if (request is MvxViewModelInstanceRequest instanceRequest && instanceRequest.ViewModelInstance != null)
            {
                return instanceRequest.ViewModelInstance;
            }

            var viewModel = Locate(request, savedState, navigationArgs);
            viewModel.InitializeTask = MvxNotifyTask.Create(viewModel.Initialize);
            return viewModel;
        }

        public IMvxViewModel LoadViewModel<TParameter>(MvxViewModelRequest request, TParameter param, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs = null)
        {
            var viewModel = Locate(request, savedState, navigationArgs);
            ((IMvxViewModel<TParameter>)viewModel).Prepare(param);
            viewModel.InitializeTask = MvxNotifyTask.Create(viewModel.Initialize);
            return viewModel;
        }

        private static IMvxViewModel Locate(MvxViewModelRequest request, IMvxBundle savedState, IMvxNavigateEventArgs navigationArgs)
        {
            var locator = Mvx.IoCProvider.Resolve<IMvxViewModelLocator>();
            return locator.Load(request.ViewModelType, new MvxBundle(request.ParameterValues), savedState, navigationArgs);
        }
    }
}
