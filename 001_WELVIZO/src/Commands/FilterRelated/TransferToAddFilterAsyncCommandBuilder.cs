/*
 * Opens an "add filter" screen after loading the filter settings it needs. A subclass decides
 * which API call produces the settings; this class passes it the current operator's id from the
 * list view model. A successful result is handed, through a queued action, to the list view
 * model's ShowViewModel for the target type. A failure publishes a toast straight away.
 */
using System.Threading.Tasks;
using WELVIZO.Commands;
using WELVIZO.Commands.FilterRelated;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.ApiResponses;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.Interfaces;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Filters;

namespace WELVIZO.Commands.FilterRelated
{
    /// <summary>
    /// The target view model is constrained to BaseApplicationMvxViewModel with
    /// FilterSettingsResponse as its type argument, which lets ShowViewModel be given the settings
    /// result as its navigation parameter.
    /// </summary>
    public abstract class TransferToAddFilterAsyncCommandBuilder<TTargetAddViewModel> : AsyncGuardedCommandBuilder
        where TTargetAddViewModel : BaseApplicationMvxViewModel<FilterSettingsResponse>
    {
        private readonly IRestService restService;
        private readonly BaseFilterListViewModel filterListViewModel;

        public TransferToAddFilterAsyncCommandBuilder(BaseFilterListViewModel filterListViewModel, IRestService restService)
        {
            this.filterListViewModel = filterListViewModel;
            this.restService = restService;
        }

        /// <summary>
        /// Subclasses perform the request and return the response; the rest service is passed in
        /// rather than read from a field.
        /// </summary>
        protected abstract Task<Response<FilterSettingsResponse>> GetFilterSettingsResponse(string operatorId, IRestService restService);

        protected override async Task ExecuteCommandAction()
        {
            // CurrentOperator.Id is read anew on every execution.
            var filterSettingsResponse = await GetFilterSettingsResponse(filterListViewModel.CurrentOperator.Id, restService);
            if (filterSettingsResponse.IsSuccess)
            {
                EnqueueAfterCommandExecuted(() => filterListViewModel.ShowViewModel<TTargetAddViewModel, FilterSettingsResponse>(filterSettingsResponse.Results));

            }
            else
            {
                // This toast leaves the style unset, unlike the error toasts in the other
                // commands.
                ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, filterSettingsResponse.FormattedErrorMessages));

            }
        }
    }
}
