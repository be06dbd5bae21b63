/*
 * Toggles the operator status without a local guard or optimistic update. The view model flag
 * changes only after the service replies successfully, and it takes the value from
 * response.Results. On failure it shows an error toast and leaves the flag as it was. On success
 * it publishes an information toast and then an OperatorStatusChangedMvxMessage carrying the new
 * value.
 */
using System.Threading.Tasks;
using Autofac;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Operators;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.ViewModels.Base;

namespace WELVIZO.Commands.ProfileVM
{
    public class ToggleUserStatusCommandBuilder<TInitParams> : AsyncGuardedCommandBuilder
        where TInitParams : class
    {
        private readonly BaseApplicationMvxViewModel<TInitParams> _viewModel;
        private readonly OperatorStatusService _operatorStatusService;

        public ToggleUserStatusCommandBuilder(BaseApplicationMvxViewModel<TInitParams> viewModel,
            OperatorStatusService operatorStatusService)
        {
            _viewModel = viewModel;
            _operatorStatusService = operatorStatusService;
        }

        protected override async Task ExecuteCommandAction()
        {
            var response = await _operatorStatusService.ToggleOperatorStatusResponse(_viewModel.CurrentOperator);

            if (!response.IsSuccess)
            {
                ServicesLocation.Messenger.Publish(new ToastMvxMessage(this,
                    UserInterface.Agent_Profile_Logout_Error_Message)
                {
                    Style = ToastMvxMessage.ToastStyle.Error
                });

                // Returning here skips the status message, so listeners keep the previous state.
                return;
            }

            // The new state comes from the service result rather than from inverting the local
            // flag, so the flag follows whatever the service reports.
            _viewModel.IsOperatorOnline = response.Results;

            ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, UserInterface.Agent_Profile_Status_Set)
            {
                Style = ToastMvxMessage.ToastStyle.Information
            });

            // Published after the flag is assigned, so the message carries the server-reported
            // value.
            ServicesLocation.Messenger.Publish(new OperatorStatusChangedMvxMessage(this,
                _viewModel.IsOperatorOnline));
        }
    }
}
