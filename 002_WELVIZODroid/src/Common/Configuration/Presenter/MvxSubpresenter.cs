/*
 * Defines what MvxAppPresenter asks of each subpresenter. Every ShouldHandle* predicate is paired
 * with a Handle* method, which runs only when that predicate returns true. Subclasses must
 * implement the activity, fragment and close predicates. The show predicate defaults to false and
 * every handler defaults to a no-op.
 */
using MvvmCross.Views;
using MvvmCross.ViewModels;

namespace WELVIZO.Droid.Common.Configuration.Presenter
{
    public abstract class MvxSubpresenter
    {
        public abstract bool ShouldHandleShowActivityRequest(MvxViewModelRequest request);

        public abstract bool ShouldHandleShowFragmentRequest(MvxViewModelRequest request);

        public abstract bool ShouldHandleCloseRequest(IMvxViewModel viewModel);

        public virtual void HandleShowRequest(MvxViewModelRequest request)
        {
        }

        public virtual bool ShouldHandleShowRequest(MvxViewModelRequest request) => false;

        public virtual void HandleShowActivityRequest(MvxViewModelRequest request)
        {
        }

        public virtual void HandleShowFragmentRequest(MvxViewModelRequest request)
        {
        }

        public virtual void HandleCloseRequest(IMvxViewModel viewModel)
        {
        }
    }
}
