/*
 * Accepts a ticket through the ticket API and, if the call succeeds, marks the ticket in the
 * details view model as assigned to the current operator. ExecuteRestCall and
 * GetSuccessToastMessage override hooks of the base RestCallCommandBuilder, and the toast text is
 * the message the API returned.
 */
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Extensions;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Tickets;

namespace WELVIZO.Commands.TicketDetailsVM
{
    public class AcceptTicketCommandBuilder : RestCallCommandBuilder<PayloadMessageContent>
    {
        private readonly TicketDetailsViewModel _ticketDetailsViewModel;
        private readonly string _ticketId;
        private readonly IRestService _restService;

        public AcceptTicketCommandBuilder(TicketDetailsViewModel ticketDetailsViewModel, string ticketId, IRestService restService) : base(restService)
        {
            _ticketDetailsViewModel = ticketDetailsViewModel;
            _ticketId = ticketId;
            _restService = restService;
        }

        /// <summary>
        /// Uses the service stored by the constructor, which is the same instance that was handed
        /// to the base builder.
        /// </summary>
        protected override async Task<Response<PayloadMessageContent>> ExecuteRestCall(IRestService restService)
        {
            var response = await _restService.Execute<ITicketApi, ApiResponseWithStatus<PayloadMessageContent>>(api =>
                api.Accept(_ticketId));

            // Local state changes only after a successful call, so a failed accept leaves the
            // existing assignment untouched.
            if (response.IsSuccess)
            {
                // CurrentOperator.Id is a string but AssignedToId is an int, so the id must hold
                // an integer: "42" becomes 42, and int.Parse throws on anything non-numeric.
                _ticketDetailsViewModel.Ticket.AssignedToId = int.Parse(_ticketDetailsViewModel.CurrentOperator.Id);
                _ticketDetailsViewModel.Ticket.AssignedToName = _ticketDetailsViewModel.CurrentOperator.Fullname;
                // Runs after both assignee fields are set, so the view model works from the new
                // assignee.
                _ticketDetailsViewModel.UpdateTicketRelatedData();
            }
            
            // The response is converted whether or not the call succeeded, so failures reach the
            // base builder as well.
            return response.BuildApplicationResponse();
        }

        protected override string GetSuccessToastMessage(PayloadMessageContent fromResponseResults)
        {
            return fromResponseResults.Message;
        }
    }
}
