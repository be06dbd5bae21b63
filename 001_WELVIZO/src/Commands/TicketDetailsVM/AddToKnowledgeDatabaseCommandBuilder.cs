/*
 * Asks the ticket API to add the current ticket to the FAQ and keeps the message the server sends
 * back. On success it marks the local ticket as acknowledged and refreshes the view model's ticket
 * data. The stored message is served later through SuccessToastContent.
 */
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Extensions;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Tickets;

namespace WELVIZO.Commands.TicketDetailsVM
{
    class AddToKnowledgeDatabaseCommandBuilder : RestCallCommandBuilder
    {
        private readonly TicketDetailsViewModel _ticketDetailsViewModel;
        /// <summary>
        /// Null until a call succeeds; each later successful call overwrites it.
        /// </summary>
        private string receivedFromApiToastContent;


        public AddToKnowledgeDatabaseCommandBuilder(IRestService restService, TicketDetailsViewModel ticketDetailsViewModel) : base(restService)
        {
            _ticketDetailsViewModel = ticketDetailsViewModel;
        }

        protected override async Task<Model.Utilities.Response> ExecuteRestCall(IRestService restService)
        {
            // The ticket id is read when the call runs, not when the builder is created.
            var response = (await restService.Execute((ITicketApi api) => api.AddToFaq(_ticketDetailsViewModel.Ticket.Id.ToString())))
                .BuildApplicationResponse();

            if (response.IsSuccess)
            {
                receivedFromApiToastContent = response.Results.Message;
            }

            return response;
        }

        protected override void OnSuccess()
        {
            base.OnSuccess();

            // The flag is set locally instead of reloading the ticket, and UpdateTicketRelatedData
            // runs afterwards so it sees the new value.
            _ticketDetailsViewModel.Ticket.IsAcknowledged = true;
            _ticketDetailsViewModel.UpdateTicketRelatedData();
        }


        protected override string SuccessToastContent
        {
            get { return this.receivedFromApiToastContent; }
        }
    }
}
