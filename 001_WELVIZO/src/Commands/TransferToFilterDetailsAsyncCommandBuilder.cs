/*
 * Loads the details of a selected filter and opens the filter details screen for it. The command
 * marks the item as loading and requests details using the filter's id and the system string from
 * the subclass. It then queues a step that either navigates with the filter, its details and that
 * system, or publishes an error toast. The loading flag is cleared in finally, so it resets even
 * when the request throws.
 */
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Base.Filtering;

namespace WELVIZO.Commands
{
    public abstract class TransferToFilterDetailsAsyncCommandBuilder : AsyncGuardedCommandBuilder<LoadableItemViewModel<Filter>>
    {
        private readonly IRestService _restService;
        private readonly IBaseApplicationViewModel _viewModel;

        public TransferToFilterDetailsAsyncCommandBuilder(IRestService restService, IBaseApplicationViewModel viewModel)
        {
            _restService = restService;
            _viewModel = viewModel;
        }

        protected override async Task ExecuteCommandAction(LoadableItemViewModel<Filter> item)
        {
            try
            {
                var filter = item.Item;

                item.IsLoading = true;

                var filterId = filter.Id;
                // GetSystem is abstract, so each subclass picks the system the details are
                // requested for, and the same value is passed on in the navigation data.
                var system = GetSystem();

                var filterDetailsResponse = await _restService.Execute((IFiltersApi api) => api.GetFilterDetails(filterId, system));

                EnqueueAfterCommandExecuted(() =>
                {
                    // Handle gets two actions: one that navigates with the loaded FilterDetails,
                    // and one that receives an error message and publishes it as an error-styled
                    // toast.
                    filterDetailsResponse.Handle(
                        () => _viewModel.ShowViewModel<FilterDetailsViewModel, FilterDetailsNavigationData>(new FilterDetailsNavigationData
                        {
                            Filter = item.Item,
                            FilterDetailsData = filterDetailsResponse.Results.Payload.FilterDetails,
                            System = system
                        }), 
                        errorMsg => ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, errorMsg)
                        {
                            Style = ToastMvxMessage.ToastStyle.Error
                        }));
                });
            }
            finally
            {
                item.IsLoading = false;
            }
        }

        protected abstract string GetSystem();
    }
}
