// Stand-in for MvvmCross (MvvmCross.Navigation): only the members WELVIZO calls.
using System.Threading;
using System.Threading.Tasks;
using MvvmCross.Navigation.EventArguments;
using MvvmCross.Presenters.Hints;
using MvvmCross.ViewModels;
using MvvmCross.Views;

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel;

        Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>;

        Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default);

        Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default);
    }

    // Loads the view model (Start, Prepare, Initialize started), asks the view dispatcher to show
    // it, then waits for Initialize, as MvvmCross 6 does.
    public class MvxNavigationService : IMvxNavigationService
    {
        private IMvxViewDispatcher _viewDispatcher;

        public MvxNavigationService(IMvxViewModelLoader viewModelLoader)
        {
            ViewModelLoader = viewModelLoader;
        }

        protected IMvxViewModelLoader ViewModelLoader { get; }

        public IMvxViewDispatcher ViewDispatcher
        {
            get => _viewDispatcher ?? (_viewDispatcher = Mvx.IoCProvider.Resolve<IMvxViewDispatcher>());
            set => _viewDispatcher = value;
        }

        public virtual Task<bool> Navigate<TViewModel>(IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel
        {
            var request = new MvxViewModelInstanceRequest(typeof(TViewModel)) { PresentationValues = presentationBundle?.Data };
            var args = new MvxNavigateEventArgs(NavigationMode.Show, cancellationToken);
            request.ViewModelInstance = ViewModelLoader.LoadViewModel(request, null, args);
            return Navigate(request, args);
        }

        public virtual Task<bool> Navigate<TViewModel, TParameter>(TParameter param, IMvxBundle presentationBundle = null, CancellationToken cancellationToken = default)
            where TViewModel : IMvxViewModel<TParameter>
        {
            var request = new MvxViewModelInstanceRequest(typeof(TViewModel)) { PresentationValues = presentationBundle?.Data };
            var args = new MvxNavigateEventArgs(NavigationMode.Show, cancellationToken);
            request.ViewModelInstance = ViewModelLoader.LoadViewModel(request, param, null, args);
            return Navigate(request, args);
        }

        /// <summary>
        /// The cancellation token is ignored here, and no WillClose or DidClose events are raised,
        /// unlike MvvmCross's navigation service.
        /// </summary>
        public virtual async Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = default)
            => await ViewDispatcher.ChangePresentation(new MvxClosePresentationHint(viewModel)).ConfigureAwait(false);

        public virtual async Task<bool> ChangePresentation(MvxPresentationHint hint, CancellationToken cancellationToken = default)
            => await ViewDispatcher.ChangePresentation(hint).ConfigureAwait(false);

        /// <summary>
        /// No WillNavigate or DidNavigate events are raised around showing, which MvvmCross's
        /// navigation service does.
        /// </summary>
        protected virtual async Task<bool> Navigate(MvxViewModelInstanceRequest request, MvxNavigateEventArgs args)
        {
            args.ViewModel = request.ViewModelInstance;
            if (args.Cancel || args.CancellationToken.IsCancellationRequested)
            {
                return false;
            }

            if (!await ViewDispatcher.ShowViewModel(request).ConfigureAwait(false))
            {
                return false;
            }

            if (request.ViewModelInstance.InitializeTask != null)
            {
                await request.ViewModelInstance.InitializeTask.Task.ConfigureAwait(false);
            }

            return true;
        }
    }
}
