/*
 * Sends a password-reset request for the username held in the forgot-password view model and
 * reports the outcome in a dialog. A null, empty or whitespace username never reaches the server:
 * a failure Response is built locally, so it gets the same failure dialog as a rejected request.
 * Both outcomes are shown through EnqueueAfterCommandExecuted, and only the success dialog closes
 * the view model, when it is dismissed.
 */
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.Utilities;
using WELVIZO.Resources;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels;

namespace WELVIZO.Commands.Login
{
    public class ForgotPasswordCommandBuilder : AsyncGuardedCommandBuilder
    {
        readonly IRestService _restService;
        readonly ForgotPasswordViewModel _viewModel;

        public ForgotPasswordCommandBuilder(
            ForgotPasswordViewModel viewModel,
            IRestService restService)
        {
            _viewModel = viewModel;
            _restService = restService;
        }

        protected override async Task ExecuteCommandAction()
        {
            var response = await SendForgotPasswordRequest(_viewModel.Username);

            EnqueueAfterCommandExecuted(() =>
            {
                // Handle picks the first callback for a successful Response and the second, given
                // a message, otherwise.
                response.Handle(() =>
                    {
                        ServicesLocation.Messenger.Publish(
                            new MessageMvxDialog(this)
                            {
                                Title = UserInterface.Forgot_Password_Dialog_Title,
                                Message = UserInterface.Forgot_Password_Success,
                                ButtonOkCaption = UserInterface.Button_OK_Caption,
                                ActionOnDismiss = () => _viewModel.Close()
                            });
                    },
                    msg =>
                    {
                        // The message passed to this callback is not used; the dialog always shows
                        // the same fixed failure text, whatever the cause.
                        ServicesLocation.Messenger.Publish(
                            new MessageMvxDialog(this)
                            {
                                Title = UserInterface.Forgot_Password_Dialog_Title,
                                Message = UserInterface.Forgot_Password_Failure,
                                ButtonOkCaption = UserInterface.Button_OK_Caption
                            });
                    });
            });
        }

        async Task<Response> SendForgotPasswordRequest(string userName)
        {
            if (string.IsNullOrWhiteSpace(userName))
            {
                return new Response().SetAsFailureResponse();
            }

            var request = new ResetPasswordRequest
            {
                Username = userName
            };

            // The rest service's Response is returned as is; passing the default cancellation
            // token means the request cannot be cancelled from this command.
            return await _restService
                .Execute<ILoginEndpointApi>(api => api.ResetPassword(request, default(CancellationToken)));
        }
    }
}
