using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.CallLogClosedMessage;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.CallLogs;

namespace WELVIZO.Commands.CallLogDetailsVM
{
    /// <summary>
    /// This command will add a closing note to the requested call and announce that the call was closed.
    /// </summary>
    public class ResolveCallLogNoteCommandBuilder : AddNoteCommandBuilder<IdNavigationData>
    {
        private readonly ResolveCallLogViewModel _vm;
        private string receivedApiSuccessToastContent;
        private bool lastCallSucceeded;


        public ResolveCallLogNoteCommandBuilder(ResolveCallLogViewModel vm, IRestService restService) : base(vm, restService)
        {
            _vm = vm;
        }

        protected override async Task<Response> ExecuteRestCall(IRestService restService)
        {
            // Passing false to GetCurrentOperator; the resulting Id is read with no null check, so
            // the call must yield an operator.
            var currentOperator = await _vm.GetCurrentOperator(false);
            var addCallNoteRequest = new AddNoteRequest
            {
                NoteContent = _vm.Note,
                OperatorId = currentOperator.Id,
                CommentType = "closed"
            };

            // The note is posted with CommentType "closed" against the call's Id, which is what
            // marks the call closed on the server side.
            var apiResponse = await restService.Execute<ICallLogApi, ApiResponseWithStatus>(api => api.AddNote(_vm.Id, addCallNoteRequest));

            var response = apiResponse.BuildApplicationResponse();
            lastCallSucceeded = response.IsSuccess;
            // The toast text is taken from the server's message, and only on success; on failure
            // the field keeps its earlier value and the base class shows the error text instead.
            if (response.IsSuccess)
                receivedApiSuccessToastContent = response.Results.Message;

            return response;
        }

        /// <summary>
        /// Runs on both outcomes: on failure the base passes an empty string, and the closed message
        /// is published only when the note was added.
        /// </summary>
        protected override void PublishAddNoteMessage(string noteContent)
        {
            base.PublishAddNoteMessage(noteContent);
            ServicesLocation.Messenger.Publish(new AddCallLogNoteResult(this, noteContent));
            if (lastCallSucceeded)
                ServicesLocation.Messenger.Publish(new CallLogClosedMvxMessage(this));
        }

        /// <summary>
        /// Null until a successful response has been received on this instance.
        /// </summary>
        protected override string SuccessToastContent => receivedApiSuccessToastContent;
    }
}
