/*
 * Submits a new knowledge filter. The base AddFilterViewModel calls ExecuteSubmitRequest with the
 * filter's name and content, and these are sent through the filters API's AddKnowledgeFilter
 * endpoint.
 */
using System.Threading.Tasks;
using WELVIZO.Extensions;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base.Filtering;

namespace WELVIZO
{
    public class AddKnowledgeFilterViewModel : AddFilterViewModel
    {
        public AddKnowledgeFilterViewModel(IRestService restService) : base(restService)
        { }

        protected override async Task<Response<ApiResponseWithStatus>> ExecuteSubmitRequest(string filterName, string filterContent)
        {
            var statusResponse = await RestService.Execute<IFiltersApi, ApiResponseWithStatus>(
                api => api.AddKnowledgeFilter(filterName, filterContent));

            // Wraps the raw status result in the Response type that the base class expects back
            // from a submit.
            return statusResponse.BuildApplicationResponse();
        }
    }
}
