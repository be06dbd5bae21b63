/*
 * Reassigns the ticket shown in a TicketDetailsViewModel to an agent chosen through the inherited
 * operator-assign flow. The agent's id and department id are sent to the ticket API's Reassign
 * endpoint. On success it stores a fixed toast text, copies the agent's id and name onto the local
 * ticket, and refreshes the view model. It has the same shape as AssignTicketDetailsCommandBuilder
 * and differs only in the endpoint it calls.
 */
using System;
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Tickets;
using WELVIZO.Services.Pickers;

namespace WELVIZO.Commands.TicketDetailsVM
{
    public class ReassignTicketCommandBuilder : AssignOperatorCommandBuilder<TicketDetailsViewModel>
    {
        private readonly TicketDetailsViewModel _vm;
        /// <summary>
        /// Null until a reassignment succeeds; read through AssignSuccessToastContent.
        /// </summary>
        private string _receivedFromApiAssignSuccesToastContent;

        public ReassignTicketCommandBuilder(IRestService restService,
            PickOperatorService pickItemService,
            TicketDetailsViewModel vm) : base(restService, pickItemService, vm)
        {
            this._vm = vm;
        }

        protected override string AssignSuccessToastContent => _receivedFromApiAssignSuccesToastContent;

        protected override async Task<Model.Utilities.Response> ExecuteReassignRestCall(IRestService restService, Agent agent)
        {
            // agent.Department must not be null, or building the request throws
            // NullReferenceException before any call is made.
            var assignOperatorRequest = new AssignTicketRequest
            {
                OperatorId = agent.Id,
                DepartamentId = agent.Department.Id
            };

            // Copied into a local so the lambda uses the id as read at this point.
            var ticketId = _vm.TicketId;

            var response = (await restService.Execute((ITicketApi api) => api.Reassign(ticketId, assignOperatorRequest)))
                .BuildApplicationResponse();

            if (response.IsSuccess)
            {
                _receivedFromApiAssignSuccesToastContent = "We have successfully assigned requested ticket.";

                // The local ticket changes only after the server reports success, so a failed call
                // leaves the displayed assignee as it was.
                _vm.Ticket.AssignedToId = Convert.ToInt32(agent.Id);
                _vm.Ticket.AssignedToName = agent.Fullname;
                _vm.UpdateTicketRelatedData();
            }

            return response;
        }
    }
}
