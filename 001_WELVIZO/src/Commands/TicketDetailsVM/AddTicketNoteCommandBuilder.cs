/*
 * Posts the text of an add-ticket-note view model as a comment on its ticket, on top of the shared
 * note flow of AddNoteCommandBuilder. The success toast shows the message the API returned. That
 * message is kept in a field between ExecuteRestCall and the SuccessToastContent read, so the
 * property only has a value after a successful call on the same builder. Publishing a note also
 * broadcasts an AddTicketNoteResult, so ticket-specific listeners hear of it.
 */
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Notes;
using WELVIZO.ViewModels.Tickets;

namespace WELVIZO.Commands.TicketDetailsVM
{
    public class AddTicketNoteCommandBuilder : AddNoteCommandBuilder<IdNavigationData>
    {
        private readonly AddTicketNoteViewModel _addTicketNoteViewModel;
        /// <summary>
        /// Holds the API message from the last successful call. It stays null until then, and a
        /// later failed call does not clear it.
        /// </summary>
        private string receivedFromApiToastContent;

        public AddTicketNoteCommandBuilder(AddTicketNoteViewModel addTicketNoteViewModel, IRestService restService) : base(addTicketNoteViewModel, restService)
        {
            _addTicketNoteViewModel = addTicketNoteViewModel;
        }

        protected override async Task<Response> ExecuteRestCall(IRestService restService)
        {
            var addNoteRequest = new NoteCommentTicketRequest
            {
                Message = _addTicketNoteViewModel.Note
            };
            // The id is read into a local, so the lambda sends the id as it was when the request
            // was built.
            var ticketId = _addTicketNoteViewModel.Id;
            
            // The raw API response is converted to the application response before its status is
            // checked.
            var response = (await restService.Execute<ITicketApi, ApiResponseWithStatus>(api => api.Comment(ticketId, addNoteRequest))).BuildApplicationResponse();

            if (response.IsSuccess)
            {
                receivedFromApiToastContent = response.Results.Message;
            }

            return response;
        }

        /// <summary>
        /// Keeps the base publication and then adds an AddTicketNoteResult carrying the same note
        /// text, in that order.
        /// </summary>
        protected override void PublishAddNoteMessage(string noteContent)
        {
            base.PublishAddNoteMessage(noteContent);
            ServicesLocation.Messenger.Publish(new AddTicketNoteResult(this, noteContent));
        }

        protected override string SuccessToastContent => receivedFromApiToastContent;
    }
}
