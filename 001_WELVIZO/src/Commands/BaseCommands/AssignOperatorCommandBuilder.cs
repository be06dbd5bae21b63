/*
 * Base for commands that let the user pick an operator and then reassign an item to that operator.
 * ExecuteCommandAction opens PickOperatorViewModel, awaits the result from PickOperatorService,
 * and returns without any message if the pick did not succeed. Otherwise it sends the chosen agent
 * to ExecuteReassignRestCall and defers the outcome through EnqueueAfterCommandExecuted. Success
 * shows a toast with AssignSuccessToastContent, and failure shows a dialog with the failure title
 * and the error message.
 */
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.Utilities;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.Services.Pickers;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Operators;

namespace WELVIZO.Commands.BaseCommands
{
    public abstract class AssignOperatorCommandBuilder<TFromViewModel> : AsyncGuardedCommandBuilder where TFromViewModel : IBaseApplicationViewModel
    {
        private readonly PickOperatorService _pickItemService;
        private readonly IRestService _restService;
        protected readonly TFromViewModel ViewModel;

        protected AssignOperatorCommandBuilder(IRestService restService, PickOperatorService pickItemService, TFromViewModel vm)
        {
            _restService = restService;
            _pickItemService = pickItemService;
            ViewModel = vm;
        }

        protected override async Task ExecuteCommandAction()
        {
            // The picker view is shown before the service result is awaited, and that result
            // carries the user's choice.
            ViewModel.ShowViewModel<PickOperatorViewModel, WrappedValueType<bool>>(new WrappedValueType<bool>(false));
            var operatorPickResult = await _pickItemService.PickOperator();
            // Nothing is sent when the pick did not succeed.
            if (!operatorPickResult.IsSuccess) return;

            var reassignOperatorResponse = await ExecuteReassignRestCall(_restService, operatorPickResult.Results);

            EnqueueAfterCommandExecuted(() => reassignOperatorResponse.Handle(() =>
                {
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, AssignSuccessToastContent));
                }, errorMsg =>
                {
                    ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                    {
                        Title = UserInterface.Response_Failed,
                        Message = errorMsg
                    });
                }));
        }

        protected abstract string AssignSuccessToastContent { get; }

        protected abstract Task<Response> ExecuteReassignRestCall(IRestService restService, Agent agent);
    }
}
