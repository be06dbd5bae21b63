using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base.Filtering;

namespace WELVIZO.Commands.CallLogFilterRelated
{
    /// <summary>
    /// Deletes the saved filter shown on the details screen and closes the screen; a refusal is
    /// shown as an error toast.
    /// </summary>
    public class RemoveCallLogFilterAsyncCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly FilterDetailsViewModel _viewModel;
        private readonly IRestService _restService;

        public RemoveCallLogFilterAsyncCommandBuilder(FilterDetailsViewModel viewModel, IRestService restService)
        {
            _viewModel = viewModel;
            _restService = restService;
        }

        protected override async Task ExecuteCommandAction()
        {
            var filterId = _viewModel.Filter.Id;
            var response = (await _restService.Execute<IFiltersApi, ApiResponseWithStatus>(api => api.Delete(filterId, default)))
                .BuildApplicationResponse();

            EnqueueAfterCommandExecuted(() => response.Handle(() =>
            {
                ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, response.Results.Message));
                _viewModel.Close();
                // Announces the change, so the filter list is fetched again without it.
                ServicesLocation.Messenger.Publish(new ItemPublishedMvxMessage<Model.ServiceObjects.Tickets.Filter>(new Model.ServiceObjects.Tickets.Filter(), this));
            }, error => ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, error) { Style = ToastMvxMessage.ToastStyle.Error })));
        }
    }
}
