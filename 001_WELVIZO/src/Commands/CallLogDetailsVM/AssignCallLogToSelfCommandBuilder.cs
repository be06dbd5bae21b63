/*
 * Assigns a call log through the Assign endpoint rather than Reassign, then updates the view
 * model's CallLog in place. The base builder supplies the chosen Agent, whose id and department id
 * form the request, and the reply becomes a Response that is returned whether or not it succeeded.
 * On success the operator id comes from the request, but the displayed name comes from the view
 * model's CurrentOperator rather than the Agent, and DepartmentName is left unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Extensions;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi;
using WELVIZO.Services.Pickers;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.CallLogs;

namespace WELVIZO.Commands.CallLogDetailsVM
{
    public class AssignCallLogToSelfCommandBuilder : AssignOperatorCommandBuilder<CallLogDetailsViewModel>
    {
        private readonly string _callLogId;
        private readonly CallLogDetailsViewModel _viewModel;
        private string receivedFromApiAssignSuccesToastContent;

        public AssignCallLogToSelfCommandBuilder(IRestService restService,
            PickOperatorService pickItemService,
            CallLogDetailsViewModel vm) : base(restService, pickItemService, vm)
        {
            _callLogId = vm.CallLogId;
            _viewModel = vm;
        }

        protected override string AssignSuccessToastContent => receivedFromApiAssignSuccesToastContent;

        protected override async Task<Response> ExecuteReassignRestCall(IRestService restService, Agent agent)
        {
            var assignOperatorRequest = new AssignCallLogRequest
            {
                AssignedOperatorId = agent.Id,
                DepartmentId = agent.Department.Id
            };

            var responseFromRestApi = await restService.Execute<ICallLogApi, ApiResponseWithStatus>(
               api => api.Assign(
                    _callLogId,
                    assignOperatorRequest, CancellationToken.None));

            var response = responseFromRestApi.BuildApplicationResponse();

            if (response.IsSuccess)
            {
                receivedFromApiAssignSuccesToastContent = "We have successfully assigned requested call.";
                // Reads the id back from the request, which holds agent.Id, so the local value
                // matches what was sent to the API.
                _viewModel.CallLog.AssignedOperatorId = System.Convert.ToInt32(assignOperatorRequest.AssignedOperatorId);
                _viewModel.CallLog.AssignedOperatorName = _viewModel.CurrentOperator.Fullname;
                // Notifies before publishing, so this screen reflects the change before other
                // listeners receive the same CallLog object.
                _viewModel.NotifyCallLogStateChanged();
                Services.ServicesLocation.Messenger.Publish(new Messenging.Messages.CallLogClosedMessage.CallLogUpdatedMvxMessage(_viewModel.CallLog, this));
            }

            return response;
        }
    }
}
