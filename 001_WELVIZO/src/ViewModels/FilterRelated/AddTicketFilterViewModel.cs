/*
 * Submits a new ticket filter: the base filter view model supplies the name and content, and this
 * override sends them through the filters API and converts the raw result into the application
 * response type.
 */
using WELVIZO.Extensions;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base.Filtering;
using System.Threading.Tasks;

namespace WELVIZO.ViewModels.FilterRelated
{
    public class AddTicketFilterViewModel : AddFilterViewModel
    {
        public AddTicketFilterViewModel(IRestService restService) : base(restService)
        {
        }

        protected override async Task<Response<ApiResponseWithStatus>> ExecuteSubmitRequest(string filterName,
            string filterContent)
        {
            var response =
                await RestService.Execute<IFiltersApi, ApiResponseWithStatus>(api =>
                    api.AddTicketFilter(filterName, filterContent));
            return response.BuildApplicationResponse();
        }
    }
}
