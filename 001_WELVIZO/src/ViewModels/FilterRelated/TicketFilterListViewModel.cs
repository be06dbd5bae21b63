/*
 * Fetches the current operator's saved ticket filters from the tickets API for the shared filter
 * list. Tapping a filter, or the add button, builds a command that moves to the ticket filter's
 * details or to a new ticket filter, each built with this view model and its REST service.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WELVIZO.Commands.FilterRelated;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Filters;
using MvvmCross.Commands;
using Filter = WELVIZO.Model.ServiceObjects.Tickets.Filter;
using FilterResponse = WELVIZO.Model.ServiceObjects.Tickets.FilterResponse;

namespace WELVIZO.ViewModels.FilterRelated
{
    /// <summary>
    /// The operator's saved ticket filters.
    /// </summary>
    public class TicketFilterListViewModel : BaseFilterListViewModel
    {
        public TicketFilterListViewModel(IRestService restService) : base(restService)
        {
        }

        /// <summary>
        /// A new command is built every time the property is read, so callers should not count on
        /// getting the same instance twice.
        /// </summary>
        public override MvxCommand<LoadableItemViewModel<Filter>> ItemTapped =>
            new TransferToTicketFilterDetailsAsyncCommandBuilder(RestService, this).BuildCommand();

        public override MvxCommand AddFilterCommand => new TransferToTicketAddFilterAsyncCommandBuilder(this, RestService).BuildCommand();

        protected override async Task<Response<LHApiResponse<IEnumerable<FilterResponse>>>> GetFilters()
        {
            var currentOperator = await GetCurrentOperator(false);
            // The operator's Id selects whose filters are fetched, and default is passed as the
            // API's second argument. The whole response wrapper goes back to the caller unchanged.
            return await RestService.Execute<ITicketsApi, LHApiResponse<IEnumerable<FilterResponse>>>(api => api.GetFilters(currentOperator.Id, default));
        }
    }
}
