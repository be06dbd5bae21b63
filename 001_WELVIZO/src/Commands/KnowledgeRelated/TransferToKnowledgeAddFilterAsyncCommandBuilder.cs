/*
 * Specializes the generic add-filter transfer command builder for knowledge filters. It does this
 * by supplying the request that fetches knowledge filter options for an operator through the REST
 * service.
 */
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.ApiResponses;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Filters;

namespace WELVIZO.Commands.KnowledgeRelated
{
    public class TransferToKnowledgeAddFilterAsyncCommandBuilder
        : FilterRelated.TransferToAddFilterAsyncCommandBuilder<AddKnowledgeFilterViewModel>
    {
        public TransferToKnowledgeAddFilterAsyncCommandBuilder(
            BaseFilterListViewModel filterListViewModel,
            IRestService restService)
            : base(filterListViewModel, restService)
        {
        }

        /// <summary>
        /// Calls GetKnowledgeFilterOptions on the filters API through restService.Execute with the
        /// given operatorId. It passes a default CancellationToken, so the request cannot be
        /// cancelled from this override.
        /// </summary>
        protected override Task<Response<FilterSettingsResponse>> GetFilterSettingsResponse(
            string operatorId,
            IRestService restService) =>
            restService.Execute<IFiltersApi, FilterSettingsResponse>(api => api.GetKnowledgeFilterOptions(operatorId, default(CancellationToken)));
    }
}
