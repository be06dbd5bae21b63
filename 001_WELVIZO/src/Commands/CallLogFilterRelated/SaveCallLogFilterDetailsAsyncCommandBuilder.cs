/*
 * Saves the edits made on a saved filter's details screen. It reads the filter id, system, name
 * and every field's filled details from the view model, serializes the field details to JSON and
 * sends them in one update call. The reply becomes an application response that is handled only
 * after the command has finished running. On success the view model is refreshed, a confirmation
 * toast is shown and the change is announced; on failure the error text is shown as an error
 * toast.
 */
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.FieldDetails;
using WELVIZO.Model.Utilities;
using WELVIZO.Resources;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base.Filtering;
using Newtonsoft.Json;

namespace WELVIZO.Commands.CallLogFilterRelated
{
    /// <summary>
    /// Saves the name and field values shown on a saved filter's details screen.
    /// </summary>
    public class SaveCallLogFilterDetailsAsyncCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly FilterDetailsViewModel _viewModel;
        private readonly IRestService _restService;

        public SaveCallLogFilterDetailsAsyncCommandBuilder(FilterDetailsViewModel viewModel, IRestService restService)
        {
            _viewModel = viewModel;
            _restService = restService;
        }

        protected override async Task ExecuteCommandAction()
        {
            var filterId = _viewModel.Filter.Id;
            var system = _viewModel.Parameter.System;
            var name = _viewModel.Name;
            // The field values go out as one JSON string, with one entry per item in Fields, in
            // the order of that collection.
            var content = JsonConvert.SerializeObject(new FilledFieldDetailsPayload
            {
                FieldDetails = _viewModel.Fields.Select(x => x.GetFilledFieldDetails()).ToList()
            });
            var response = (await _restService.Execute<IFiltersApi, ApiResponseWithStatus>(api => api.UpdateFilter(filterId, system, name, content)))
                .BuildApplicationResponse();

            // The handler is queued to run once the command's execution finishes, rather than
            // being called straight away.
            EnqueueAfterCommandExecuted(() => response.Handle(() =>
            {
                _viewModel.OnFilterDataUpdated();
                ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, FilterUIResources.FilterUpdatedSuccessfully));
                // Announces the change, so the filter list is fetched again with the new name.
                ServicesLocation.Messenger.Publish(new ItemPublishedMvxMessage<Model.ServiceObjects.Tickets.Filter>(new Model.ServiceObjects.Tickets.Filter(), this));
            }, error => ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, error) { Style = ToastMvxMessage.ToastStyle.Error })));
        }
    }
}
