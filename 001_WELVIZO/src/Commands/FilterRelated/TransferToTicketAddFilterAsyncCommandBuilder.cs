/*
 * Adapts the generic transfer-to-add-filter command builder to ticket filters by supplying the
 * REST call that fetches ticket filter options for an operator.
 */
using System.Threading;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.ApiResponses;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.FilterRelated;
using WELVIZO.ViewModels.Filters;

namespace WELVIZO.Commands.FilterRelated
{
    public class TransferToTicketAddFilterAsyncCommandBuilder :
        TransferToAddFilterAsyncCommandBuilder<AddTicketFilterViewModel>
    {
        public TransferToTicketAddFilterAsyncCommandBuilder(BaseFilterListViewModel filterListViewModel, IRestService restService) : base(filterListViewModel, restService)
        {
        }

        protected override System.Threading.Tasks.Task<Response<FilterSettingsResponse>> GetFilterSettingsResponse(string operatorId, IRestService restService)
        {
            // Passes default(CancellationToken), which is never cancelled, so this request runs
            // until the REST service returns or fails.
            return restService.Execute<IFiltersApi, FilterSettingsResponse>(api => api.GetTicketFilterOptions(operatorId, default(CancellationToken)));
        }
    }
}
