/*
 * Switches the current operator to offline optimistically. The view model flag is cleared before
 * the status service call, and it is set back to online if the call reports failure or throws. The
 * command does nothing when the operator is already offline, so the toggle call is only made from
 * the online state. On an unsuccessful response it publishes an OperatorStatusChangedMvxMessage
 * with the restored value and an error toast. On an exception it publishes only the status message
 * and then rethrows.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Operators;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.ViewModels.Base;

namespace WELVIZO.Commands.ProfileVM
{
    public class GoOfflineToggleUserStatusCommandBuilder<TInitParams> : AsyncGuardedCommandBuilder
        where TInitParams : class
    {
        private readonly BaseApplicationMvxViewModel<TInitParams> _viewModel;
        private readonly OperatorStatusService _operatorStatusService;

        public GoOfflineToggleUserStatusCommandBuilder(BaseApplicationMvxViewModel<TInitParams> viewModel,
            OperatorStatusService operatorStatusService)
        {
            _viewModel = viewModel;
            _operatorStatusService = operatorStatusService;
        }

        protected override async Task ExecuteCommandAction()
        {
            // Guard that returns early when already offline; without it the toggle call would also
            // run from the offline state.
            if (!_viewModel.IsOperatorOnline)
            {
                return;
            }

            try
            {
                // Set before the await so the flag already reads offline while the request is
                // pending; both failure paths below undo this.
                _viewModel.IsOperatorOnline = false;

                var response = await _operatorStatusService.ToggleOperatorStatusResponse(_viewModel.CurrentOperator);

                if (!response.IsSuccess)
                {
                    // Rollback on an unsuccessful response: restore the flag first so the
                    // published message carries true.
                    _viewModel.IsOperatorOnline = true;
                    ServicesLocation.Messenger.Publish(new OperatorStatusChangedMvxMessage(this,
                        _viewModel.IsOperatorOnline));
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this,
                        UserInterface.Agent_Profile_Logout_Error_Message)
                    {
                        Style = ToastMvxMessage.ToastStyle.Error
                    });
                }
            }
            catch (Exception)
            {
                // Same rollback as the unsuccessful-response branch, but no toast is published
                // here and the exception is rethrown to the caller.
                _viewModel.IsOperatorOnline = true;
                ServicesLocation.Messenger.Publish(new OperatorStatusChangedMvxMessage(this,
                    _viewModel.IsOperatorOnline));
                throw;
            }
        }
    }
}
