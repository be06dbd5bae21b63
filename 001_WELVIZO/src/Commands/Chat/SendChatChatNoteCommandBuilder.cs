/*
 * Adds a note about a chat visitor through the visitors REST API, filling in the steps that
 * AddNoteCommandBuilder calls: ExecuteRestCall and PublishAddNoteMessage. The API result is
 * reduced to a plain Response. A transport failure passes through unchanged, a failed status in
 * the body becomes an error message, and success returns an empty Response. After the base
 * publishing step, an extra AddNoteResult message is published.
 */
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Chat;

namespace WELVIZO.Commands.Chat
{
    public class SendChatChatNoteCommandBuilder : AddNoteCommandBuilder<IdNavigationData>
    {
        readonly AddChatNoteViewModel _addChatNoteViewModel;

        public SendChatChatNoteCommandBuilder(AddChatNoteViewModel addChatNoteViewModel, IRestService restService) : base(addChatNoteViewModel, restService)
        {
            _addChatNoteViewModel = addChatNoteViewModel;
        }

        /// <summary>
        /// Failure is checked at two levels in order: first the transport result, then the status
        /// in the response body. Results is read only once the first check has passed.
        /// </summary>
        protected override async Task<Response> ExecuteRestCall(IRestService restService)
        {
            string visitorId = _addChatNoteViewModel.Id;
            var addChatNoteRequest = new AddChatNoteRequest
            {
                ChatNote = _addChatNoteViewModel.Note
            };

            Response<ApiResponseWithStatus> apiResponse = await restService.Execute<IVisitorsApi, ApiResponseWithStatus>(api => api.AddChatNote(visitorId, addChatNoteRequest, default));
            if (!apiResponse.IsSuccess)
                return apiResponse;

            if (!apiResponse.Results.IsSuccess)
                return new Response().AddErrorMessage(apiResponse.Results.Message);

            return new Response();
        }

        protected override void PublishAddNoteMessage(string noteContent)
        {
            base.PublishAddNoteMessage(noteContent);

            // This runs after the base implementation, so whatever the base does happens first;
            // the AddNoteResult message carries the note text.
            ServicesLocation.Messenger.Publish(new AddNoteResult(this, noteContent));
        }

        protected override string SuccessToastContent => UserInterface.NoteAdded_ToastContent;
    }
}
