/*
 * Lists an operator's tickets by page, searches tickets and reads an operator's ticket filters,
 * all through Refit GET routes.
 */
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Services.Rest.Caching;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WELVIZO.Services.Rest.RealInterfaces
{
	public interface ITicketsApi
	{
		/// <summary>
		/// Unlike the callback list, count has no default here and no parameter is marked
		/// RefitCachePrimaryKey. operator_id, start_index and count all go in the query string.
		/// </summary>
		[Get("/api/tickets")]
		Task<ApiResponseWithStatus<TicketsResult>> GetTickets([AliasAs("operator_id")]string operatorId,
																[AliasAs("start_index")]int startIndex,
																int count,
																CancellationToken cancellationToken = default);

        /// <summary>
        /// The search term, start index and count make the cache key, so each page of one term has
        /// its own.
        /// </summary>
        [Get("/api/ticket/search")]
        Task<ApiResponseWithStatus<TicketsResult>> Search([AliasAs("search_term")][RefitCachePrimaryKey]string searchTerm,
                                                                [AliasAs("start_index")][RefitCachePrimaryKey]int startIndex,
                                                                [RefitCachePrimaryKey]int count,
                                                                CancellationToken cancellationToken = default);

		/// <summary>
		/// Only operatorId is marked here, and it is sent as operator_id.
		/// </summary>
		[Get("/api/ticket_filters")]
		Task<LHApiResponse<IEnumerable<FilterResponse>>> GetFilters([RefitCachePrimaryKey][AliasAs("operator_id")]string operatorId,
												 CancellationToken cancellationToken = default);
	}
}
