/*
 * Reassigns a call log to an operator chosen through the picker and mirrors the result locally.
 * The base AssignOperatorCommandBuilder receives the picker service and view model and calls
 * ExecuteReassignRestCall with the chosen Agent. This override posts the agent id and department
 * id to the Reassign endpoint, turns the API reply into a Response and returns it. Only on success
 * does it patch the shared CallLog, raise the view model's change notification and publish an
 * update message for other listeners.
 */
using System;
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
    public class AssignCallLogCommandBuilder : AssignOperatorCommandBuilder<CallLogDetailsViewModel>
    {
        private readonly string _callLogId;
        private readonly CallLogDetailsViewModel _viewModel;
        /// <summary>
        /// Filled only when a reassign succeeds, so AssignSuccessToastContent stays null until
        /// then.
        /// </summary>
        private string receivedFromApiAssignSuccesToastContent;

        public AssignCallLogCommandBuilder(IRestService restService, PickOperatorService pickItemService,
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
                api => api.Reassign(
                    _callLogId,
                    assignOperatorRequest, CancellationToken.None));

            var response = responseFromRestApi.BuildApplicationResponse();

            if (response.IsSuccess)
            {
                receivedFromApiAssignSuccesToastContent = "We have successfully assigned requested call.";
                // Convert.ToInt32 turns an Id such as "42" into 42; an Id that cannot convert
                // throws here, before the notification and the message are sent.
                _viewModel.CallLog.AssignedOperatorId = Convert.ToInt32(agent.Id);
                _viewModel.CallLog.AssignedOperatorName = agent.Fullname;
                _viewModel.CallLog.DepartmentName = agent.Department.Name;
                _viewModel.NotifyCallLogStateChanged();
                Services.ServicesLocation.Messenger.Publish(new Messenging.Messages.CallLogClosedMessage.CallLogUpdatedMvxMessage(_viewModel.CallLog, this));
            }

            return response;
        }
    }
}
