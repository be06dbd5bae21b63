// Stand-in for MvvmCross (MvvmCross.ViewModels): only the members WELVIZO calls.
using System.Collections.Generic;

namespace MvvmCross.ViewModels
{
    public interface IMvxChildViewModelCache
    {
        int Cache(IMvxViewModel viewModel);

        IMvxViewModel Get(int index);

        void Remove(int index);
    }

    // Keeps view model instances while their view is being started; the key travels in the intent.
    public class MvxChildViewModelCache : IMvxChildViewModelCache
    {
        private readonly Dictionary<int, IMvxViewModel> _viewModels = new Dictionary<int, IMvxViewModel>();
        private int _lastIndex;

        public int Cache(IMvxViewModel viewModel)
        {
            lock (_viewModels)
            {
                _viewModels[++_lastIndex] = viewModel;
                return _lastIndex;
            }
        }

        public IMvxViewModel Get(int index)
        {
            lock (_viewModels)
            {
                return _viewModels.TryGetValue(index, out var viewModel) ? viewModel : null;
            }
        }

        public void Remove(int index)
        {
            lock (_viewModels)
            {
                _viewModels.Remove(index);
            }
        }
    }

    // The view model of views that need none (the splash screen).
    public class MvxNullViewModel : MvxViewModel
    {
    }
}
