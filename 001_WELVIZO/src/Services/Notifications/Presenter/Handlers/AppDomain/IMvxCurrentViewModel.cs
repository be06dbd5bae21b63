/*
 * Exposes the MvvmCross view model that is currently treated as active.
 */
using MvvmCross.ViewModels;

namespace WELVIZO.Services.Notifications.Presenter.Handlers.AppDomain
{
    public interface IMvxCurrentViewModel
    {
        IMvxViewModel GetCurrentViewModel();
    }
}
