/*
 * Accepts a call log for the current operator through the call-log API and mirrors the result
 * locally. ExecuteRestCall sends the accept request. Only when it succeeds does it assign the
 * operator to the view model's call log and raise that view model's state-change notification, and
 * then it converts the reply into the application response. The OnSuccess override broadcasts the
 * updated call log over the messenger, and the success toast shows the message text returned by
 * the server.
 */
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.CallLogClosedMessage;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.CallLogs;

namespace WELVIZO.Commands.CallLogDetailsVM
{
    public class AcceptCallLogCommandBuilder : RestCallCommandBuilder<ApiResponseWithStatus>
    {
        private readonly CallLogDetailsViewModel _callLogDetailsViewModel;
        private readonly string _callLogId;
        private readonly IRestService _restService;

        public AcceptCallLogCommandBuilder(CallLogDetailsViewModel callLogDetailsViewModel, string callLogId, IRestService restService) : base(restService)
        {
            _callLogDetailsViewModel = callLogDetailsViewModel;
            _callLogId = callLogId;
            _restService = restService;
        }

        protected override async Task<Response<ApiResponseWithStatus>> ExecuteRestCall(IRestService restService)
        {
            var acceptCallLogResponse = await _restService.Execute((ICallLogApi api) => api.Accept(_callLogId, default(CancellationToken)));
            if (acceptCallLogResponse.IsSuccess)
            {
                // The operator Id is held as a string but the call log stores an int, so a null or
                // non-numeric Id makes int.Parse throw after the server has already accepted.
                _callLogDetailsViewModel.CallLog.AssignedOperatorId = int.Parse(_callLogDetailsViewModel.CurrentOperator.Id);
                _callLogDetailsViewModel.NotifyCallLogStateChanged();
            }
            return acceptCallLogResponse.BuildApplicationResponse();
        }

        protected override void OnSuccess(ApiResponseWithStatus responseResult)
        {
            base.OnSuccess(responseResult);
            ServicesLocation.Messenger.Publish(new CallLogUpdatedMvxMessage(_callLogDetailsViewModel.CallLog, this));
        }

        protected override string GetSuccessToastMessage(ApiResponseWithStatus fromResponseResults)
        {
            return fromResponseResults.Message;
        }
    }
}
