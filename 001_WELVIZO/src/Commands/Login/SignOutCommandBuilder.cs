/*
 * Asks the user to confirm logging out and signs out only after a yes. The question dialog is
 * published through the messenger and answered through a TaskCompletionSource, so the command
 * waits for the user's choice. After sign-out it navigates to the login view model with a wrapped
 * true.
 */
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.Utilities;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.Services.Authentication;
using WELVIZO.ViewModels;
using WELVIZO.ViewModels.Base;

namespace WELVIZO.Commands.Login
{
    public class SignOutCommandBuilder<TViewModelInitParams> : AsyncGuardedCommandBuilder
        where TViewModelInitParams : class
    {
        readonly IAuthenticationService _authService;
        readonly BaseApplicationMvxViewModel<TViewModelInitParams> _viewModel;

        public SignOutCommandBuilder(
            IAuthenticationService authService,
            BaseApplicationMvxViewModel<TViewModelInitParams> viewModel)
        {
            _authService = authService;
            _viewModel = viewModel;
        }

        protected override async Task ExecuteCommandAction()
        {
            // Each execution gets its own completion source; SetResult throws if called twice, so
            // only one of the two answers can complete it.
            var dialogAwaiter = new TaskCompletionSource<bool>();
            ServicesLocation.Messenger.Publish(
                new QuestionMessageDialogMvxMessage(
                    UserInterface.Logout_Title,
                    UserInterface.Logout_Content,
                    this)
                {
                    OnYes = () => dialogAwaiter.SetResult(true),
                    OnNo = () => dialogAwaiter.SetResult(false)
                });
            if (await dialogAwaiter.Task)
            {
                await _authService.SignOut();

                // Navigation is queued only after SignOut has completed, and the wrapped true is
                // passed to the login view model as its parameter.
                EnqueueAfterCommandExecuted(
                    () => _viewModel.ShowViewModel<LoginViewModel, WrappedValueType<bool>>(
                        new WrappedValueType<bool>(true)));
            }
        }
    }
}
