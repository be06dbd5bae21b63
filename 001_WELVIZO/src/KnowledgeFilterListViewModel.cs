/*
 * Lists the current operator's knowledge filters on top of BaseFilterListViewModel, which calls
 * GetFilters to load them. Tapping a filter, or adding a new one, hands off to knowledge command
 * builders that receive this view model and the shared REST service.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using WELVIZO.Commands.KnowledgeRelated;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using MvvmCross.Commands;
using Filter = WELVIZO.Model.ServiceObjects.Tickets.Filter;
using FilterResponse = WELVIZO.Model.ServiceObjects.Tickets.FilterResponse;
using WELVIZO.ViewModels.Filters;

namespace WELVIZO
{
    public class KnowledgeFilterListViewModel : BaseFilterListViewModel
    {
        public KnowledgeFilterListViewModel(IRestService restService) : base(restService)
        { }

        /// <summary>
        /// This property is expression-bodied, so every read creates a new builder and builds a
        /// fresh command.
        /// </summary>
        public override MvxCommand<LoadableItemViewModel<Filter>> ItemTapped => new TransferToKnowledgeFilterDetailsAsyncCommandBuilder(
            RestService, this).BuildCommand();

        public override MvxCommand AddFilterCommand => new TransferToKnowledgeAddFilterAsyncCommandBuilder(this, RestService)
            .BuildCommand();
        
        protected override async Task<Response<LHApiResponse<IEnumerable<FilterResponse>>>> GetFilters()
        {
            // The operator's Id is passed to the knowledge API's GetKnowledgeFilters, so the list
            // holds only that operator's filters.
            var currentOperator = await GetCurrentOperator(false);
            
            return await RestService.Execute<IKnowledgeApi, LHApiResponse<IEnumerable<FilterResponse>>>(
                api => api.GetKnowledgeFilters(currentOperator.Id)
                );
        }
    }
}
