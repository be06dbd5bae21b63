/*
 * Opens the details screen for one filter chosen from a TicketFilterListViewModel. The command
 * receives the list's LoadableItemViewModel wrapper, marks it as loading, fetches the filter's
 * details from the ticket filter API, and clears the loading flag in a finally block. Both
 * outcomes are handled in a queued action: an error-styled toast on failure, or navigation to
 * TicketFilterDetailsViewModel. That navigation carries the original Filter together with the
 * fetched details.
 */
using System.Threading.Tasks;
using WELVIZO.Commands;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model;
using WELVIZO.Model.FilterRelated;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.Interfaces;
using WELVIZO.ViewModels.FilterRelated;

namespace WELVIZO.Commands.FilterRelated
{
    public class TransferToTicketFilterDetailsAsyncCommandBuilder : AsyncGuardedCommandBuilder<LoadableItemViewModel<Filter>>
    {
        private readonly IRestService _restService;
        private readonly TicketFilterListViewModel _viewModel;

        public TransferToTicketFilterDetailsAsyncCommandBuilder(IRestService restService, TicketFilterListViewModel viewModel)
        {
            _restService = restService;
            _viewModel = viewModel;
        }

        protected override async Task ExecuteCommandAction(LoadableItemViewModel<Filter> item)
        {
            // The Filter is taken from the wrapper before the await, so the navigation data holds
            // the same object the user picked.
            var filter = item.Item;
            // The flag is raised on the wrapper before the request is sent.
            item.IsLoading = true;

            try
            {
                Response<TicketFilterDetailsResponse> filterDetailsResponse = await _restService.Execute<ITicketFilterApi, TicketFilterDetailsResponse>(api =>
                            api.GetDetails(filter.Id.ToString()));

                EnqueueAfterCommandExecuted(() =>
                {
                    // The success check happens inside the queued action, so even the error toast
                    // is deferred, unlike the immediate toast in
                    // TransferToAddFilterAsyncCommandBuilder.
                    if (!filterDetailsResponse.IsSuccess)
                    {
                        ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, filterDetailsResponse.FormattedErrorMessages)
                        {
                            Style = ToastMvxMessage.ToastStyle.Error
                        });
                        // Returning here skips navigation when the details could not be loaded.
                        return;
                    }

                    _viewModel.ShowViewModel<TicketFilterDetailsViewModel, TicketFilterDetailsNavigationData>(
                        new TicketFilterDetailsNavigationData { Filter = filter, TicketFilterDetailsResponse = filterDetailsResponse.Results });
                });
            }
            finally
            {
                // Runs whether the request completes or throws, so the item's loading flag is
                // always cleared when this method leaves.
                item.IsLoading = false;
            }
        }
    }
}
