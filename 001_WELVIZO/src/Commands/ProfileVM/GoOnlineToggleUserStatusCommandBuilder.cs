/*
 * Switches the current operator to online optimistically. The view model flag is set before the
 * status service call and reset to offline if the call reports failure or throws. An operator who
 * is already online is left alone, so the toggle call is only made from the offline state. On an
 * unsuccessful response it shows an error toast and then publishes an
 * OperatorStatusChangedMvxMessage with false. On an exception it publishes only the status message
 * and rethrows.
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
    public class GoOnlineToggleUserStatusCommandBuilder<TInitParams> : AsyncGuardedCommandBuilder
        where TInitParams : class
    {
        private readonly BaseApplicationMvxViewModel<TInitParams> _viewModel;
        private readonly OperatorStatusService _operatorStatusService;

        public GoOnlineToggleUserStatusCommandBuilder(BaseApplicationMvxViewModel<TInitParams> viewModel,
            OperatorStatusService operatorStatusService)
        {
            _viewModel = viewModel;
            _operatorStatusService = operatorStatusService;
        }

        protected override async Task ExecuteCommandAction()
        {
            // Guard that returns early when already online; without it the toggle call would also
            // run from the online state.
            if (_viewModel.IsOperatorOnline)
            {
                return;
            }

            try
            {
                // Set before the await so the flag reads online while the request is pending.
                _viewModel.IsOperatorOnline = true;

                var response = await _operatorStatusService.ToggleOperatorStatusResponse(_viewModel.CurrentOperator);

                if (!response.IsSuccess)
                {
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this,
                        UserInterface.Agent_Profile_Logout_Error_Message)
                    {
                        Style = ToastMvxMessage.ToastStyle.Error
                    });

                    // Unlike the offline command, the error toast here is published before the
                    // flag is reset to false.
                    _viewModel.IsOperatorOnline = false;
                    ServicesLocation.Messenger.Publish(new OperatorStatusChangedMvxMessage(this,
                        _viewModel.IsOperatorOnline));
                }
            }
            catch (Exception)
            {
                // Rollback for a thrown exception: no toast is shown, and the exception propagates
                // after the status message goes out.
                _viewModel.IsOperatorOnline = false;
                ServicesLocation.Messenger.Publish(new OperatorStatusChangedMvxMessage(this,
                    _viewModel.IsOperatorOnline));
                throw;
            }
        }
    }
}
