/*
 * Lists callbacks a page at a time, searches them and fetches an operator's callback filters. Each
 * call is a Refit-generated GET whose query keys come from the AliasAs names.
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
	public interface ICallLogsApi
	{
		/// <summary>
		/// Omitting count sends 15, and start_index and count both go in the query string. Only
		/// startIndex is marked RefitCachePrimaryKey, so count is not among the marked parameters.
		/// </summary>
		[Get("/api/callbacks")]
		Task<ApiResponseWithStatus<CallLogsResult>> GetCallLogs([RefitCachePrimaryKey][AliasAs("start_index")]int startIndex, int count = 15, CancellationToken cancellationToken = default);
		[Get("/api/callback/search")]
		Task<ApiResponseWithStatus<CallLogsResult>> Search([AliasAs("search_term")] string searchTerm, [AliasAs("start_index")] int startIndex, int count = 15, CancellationToken cancellationToken = default);
		[Get("/api/callback_filters")]
		Task<LHApiResponse<IEnumerable<FilterResponse>>> GetFilters(
												 [AliasAs("operator_id")]string operatorId,
												 CancellationToken cancellationToken = default);
	}
}
