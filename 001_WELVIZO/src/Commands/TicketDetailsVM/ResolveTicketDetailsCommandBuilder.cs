/*
 * Resolves a ticket by reusing the add-note command flow. The note text from the view model is
 * sent as a ResolveTicketRequest through the ticket API's Comment call. The message in a
 * successful response becomes the success toast text. After the base success handling runs, a
 * TicketResolvedMessage carrying the ticket id is published.
 */
using System;
using System.Threading.Tasks;
using Autofac;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages.Tickets;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Navigation;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Base.Note;

namespace WELVIZO.Commands.TicketDetailsVM
{
    /// <summary>
    /// Command builder for the "Resolve ticket" called in the ticket details view.
    /// </summary>
    internal class ResolveTicketDetailsCommandBuilder : AddNoteCommandBuilder<IdNavigationData>
    {
        private readonly IRestService restService;
        private readonly AddNoteViewModel<IdNavigationData> viewModel;
        /// <summary>
        /// Null until a call succeeds; a later failed call leaves the previous message in place.
        /// </summary>
        private string apiSuccessToastContent;

        /// <summary>
        /// Creates the command builder for resolving the ticket.
        /// </summary>
        /// <param name="viewModel">Current ticket view model.</param>
        /// <param name="restService">Rest service instance.</param>
        // ReSharper disable once SuggestBaseTypeForParameter
        public ResolveTicketDetailsCommandBuilder(AddNoteViewModel<IdNavigationData> viewModel, IRestService restService)
            : base(viewModel, restService)
        {
            this.viewModel = viewModel;
            this.restService = restService;
        }

        /// <summary>
        /// Returns whatever the last successful ExecuteRestCall stored.
        /// </summary>
        protected override string SuccessToastContent => apiSuccessToastContent;

        /// <summary>
        /// Uses the restService parameter passed in by the base class, which shadows the field of
        /// the same name.
        /// </summary>
        protected override async Task<Model.Utilities.Response> ExecuteRestCall(IRestService restService)
        {
            var resolveTicketRequest = new ResolveTicketRequest { Message = viewModel.Note };

            // The API response is wrapped by BuildApplicationResponse, so IsSuccess and Results
            // are read from the application-level response.
            var response = (await restService.Execute<ITicketApi, ApiResponseWithStatus>(
                    api => api.Comment(viewModel.Id, resolveTicketRequest)))
                .BuildApplicationResponse();

            if (response.IsSuccess)
            {
                apiSuccessToastContent = response.Results.Message;
            }

            return response;
        }

        protected override void OnSuccess()
        {
            // Base success handling runs first, so the resolved message is published after it.
            base.OnSuccess();
            ServicesLocation.Messenger.Publish(new TicketResolvedMessage(this, viewModel.Id));
        }
    }
}
