// Stand-in for MvvmCross (MvvmCross.Navigation.EventArguments): only the members WELVIZO calls.
using System.Threading;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation.EventArguments
{
    public enum NavigationMode
    {
        None,
        Show,
        Close
    }

    public interface IMvxNavigateEventArgs
    {
        NavigationMode Mode { get; }

        IMvxViewModel ViewModel { get; }

        bool Cancel { get; set; }

        CancellationToken CancellationToken { get; }
    }

    public class MvxNavigateEventArgs : IMvxNavigateEventArgs
    {
        public MvxNavigateEventArgs(NavigationMode mode, CancellationToken cancellationToken = default, IMvxViewModel viewModel = null)
        {
            Mode = mode;
            CancellationToken = cancellationToken;
            ViewModel = viewModel;
        }

        public NavigationMode Mode { get; }

        public IMvxViewModel ViewModel { get; set; }

        public bool Cancel { get; set; }

        public CancellationToken CancellationToken { get; }
    }
}
