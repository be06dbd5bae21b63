/*
 * Adapts the generic add-filter command builder to call-log filters by supplying the one request
 * that loads their filter settings for an operator. Construction passes the list view model and
 * REST service straight through to the base.
 */
using System.Threading;
using WELVIZO.Commands.FilterRelated;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.ApiResponses;
using WELVIZO.Services.Rest;
using System.Threading.Tasks;
using WELVIZO.ViewModels.Filters;

namespace WELVIZO.Commands.CallLogsRelated
{
    public class TransferToCallLogAddFilterAsyncCommandBuilder : TransferToAddFilterAsyncCommandBuilder<AddCallLogFilterViewModel>
    {
        public TransferToCallLogAddFilterAsyncCommandBuilder(BaseFilterListViewModel filterListViewModel, IRestService restService)
            : base(filterListViewModel, restService)
        {
        }

        protected override Task<Response<FilterSettingsResponse>> GetFilterSettingsResponse(string operatorId, IRestService restService)
        {
            // Uses default(CancellationToken), so this request cannot be cancelled from this call
            // site; the lambda picks the call-log options endpoint on IFiltersApi.
            return restService.Execute<IFiltersApi, FilterSettingsResponse>(api => api.GetCallLogsFilterOptions(operatorId, default(CancellationToken)));
        }
    }
}
