/*
 * Sends a watch or unwatch request for the view model's ticket on behalf of the current operator
 * through the REST service. The request is kept so that, once the base builder reports success, it
 * can be published and the view model closed.
 */
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Tickets;

namespace WELVIZO.Commands.TicketDetailsVM
{
    /// <summary>
    /// Adds the signed-in operator to the ticket's watchers or takes them off; on success the
    /// ticket's details are told (the request, tagged with the ticket's id) and the screen closes.
    /// </summary>
    public class EditTicketWatcherCommandBuilder : RestCallCommandBuilder
    {
        private readonly TicketWatcherViewModel _viewModel;
        private readonly bool _watch;
        /// <summary>
        /// Set inside ExecuteRestCall and read in OnSuccess; it stays null until a call has been
        /// made.
        /// </summary>
        private WatchTicketRequest _request;

        public EditTicketWatcherCommandBuilder(TicketWatcherViewModel viewModel, bool watch, IRestService restService) : base(restService)
        {
            _viewModel = viewModel;
            _watch = watch;
        }

        protected override async Task<Response> ExecuteRestCall(IRestService restService)
        {
            // Read before awaiting the current operator, so the call targets the ticket that was
            // shown when the call started.
            var ticketId = _viewModel.TicketId;
            var request = _request = new WatchTicketRequest {OperatorId = (await _viewModel.GetCurrentOperator()).Id, Watch = _watch};
            return await restService.Execute<ITicketApi>(api => api.EditTicketWatcherList(ticketId, request, default));
        }

        protected override void OnSuccess()
        {
            // The base success handling runs before the message is published and the screen is
            // closed.
            base.OnSuccess();
            ServicesLocation.Messenger.Publish(new ItemPublishedMvxMessage<WatchTicketRequest>(_request, this) {Tag = _viewModel.TicketId});
            _viewModel.Close();
        }

        protected override string SuccessToastContent => "Watchers of the requested ticket have been updated.";
    }
}
