/*
 * Authenticates the username and password from the login view model. On success it switches
 * unauthorized-response handling on, then saves the username under the login key and navigates to
 * the main view model. A failed sign-in shows the message from the authentication response in an
 * error dialog and stays on the login screen.
 */
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.Services.Exceptions.SpecificHandlers;
using WELVIZO.Services.Storage;
using WELVIZO.ViewModels;

namespace WELVIZO.Commands.Login
{
    public class SignInCommandBuilder : AsyncGuardedCommandBuilder
    {
        readonly LoginViewModel _viewModel;
        readonly IStorageService _storageService;

        public SignInCommandBuilder(
            LoginViewModel viewModel,
            IStorageService storageService)
        {
            _viewModel = viewModel;
            _storageService = storageService;
        }

        protected override async Task ExecuteCommandAction()
        {
            var response = await _viewModel.AuthenticationService
                .Authenticate(_viewModel.Username, _viewModel.Password);

            response.Handle(
                () =>
                {
                    // Signed in: a session the server refuses from now on is ended again.
                    RefitApiExceptionHandler.IsHandlingUnauthorized = true;
                    // The unauthorized flag above is set as soon as the response is handled, while
                    // storing the username and navigating are deferred until the queued action
                    // runs.
                    EnqueueAfterCommandExecuted(() =>
                    {
                        // Only the username is stored here; this command does not keep the
                        // password.
                        _storageService.Store(
                            SettingsConstants.LoginKey,
                            _viewModel.Username);

                        _viewModel.ShowViewModel<MainViewModel>();
                    });
                },
                message =>
                {
                    ServicesLocation.Messenger.Publish(
                        new MessageMvxDialog(this)
                        {
                            Title = UserInterface.Login_ErrorDialogTile,
                            Message = message,
                            ButtonOkCaption = UserInterface.Button_OK_Caption
                        });
                });
        }
    }
}
