/*
 * Sends an operator's note and call duration for one call log and publishes the outcome.
 * ExecuteRestCall first snapshots the duration and looks up the current operator. It then posts
 * the note request and keeps the server's message for the success toast. PublishAddNoteMessage
 * later broadcasts an AddCallLogNoteResult carrying the note text and that snapshotted duration.
 */
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.CallLogs;

namespace WELVIZO.Commands.CallLogDetailsVM
{
    public class AddCallLogNoteCommandBuilder : AddNoteCommandBuilder<CallIdNavigationData>
    {
        private readonly AddCallLogNoteViewModel _vm;
        /// <summary>
        /// Copied from the view model at the start of ExecuteRestCall, so the published result
        /// carries the duration as it was when the request began.
        /// </summary>
        private int durationInSeconds;
        /// <summary>
        /// Null until a call succeeds; a later failed call leaves the previous message in place.
        /// </summary>
        private string receivedApiSuccessToastContent;

        public AddCallLogNoteCommandBuilder(AddCallLogNoteViewModel vm, IRestService restService) : base(vm, restService)
        {
            _vm = vm;
        }

        protected override string SuccessToastContent
        {
            get
            {
                return receivedApiSuccessToastContent;
            }
        }

        protected override async Task<Response> ExecuteRestCall(IRestService restService)
        {
            durationInSeconds = _vm.DurationInSeconds;
            var currentOperator = await _vm.GetCurrentOperator(false);
            var addCallNoteRequest = new AddNoteRequest
            {
                NoteContent = _vm.Note,
                OperatorId = currentOperator.Id,
                Duration = _vm.DurationInSeconds
            };

            // The Id is read into a local, so the request lambda uses the value current at this
            // point.
            var id = _vm.Id;
            var addCallNoteResponse = (await restService.Execute((ICallLogApi api) => api.AddNote(id, addCallNoteRequest, default(CancellationToken)))).BuildApplicationResponse();

            if (addCallNoteResponse.IsSuccess)
            {
                receivedApiSuccessToastContent = addCallNoteResponse.Results.Message;
            }

            return addCallNoteResponse;
        }

        protected override void PublishAddNoteMessage(string noteContent)
        {
            base.PublishAddNoteMessage(noteContent);
            ServicesLocation.Messenger.Publish(new AddCallLogNoteResult(this, noteContent)
            {
                Duration = durationInSeconds
            });
        }
    }
}
