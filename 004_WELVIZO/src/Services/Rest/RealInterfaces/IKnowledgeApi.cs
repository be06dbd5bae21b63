/*
 * Pages through knowledge base articles, searches them by phrase and reads an operator's knowledge
 * filters, all through Refit GET routes.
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
	public interface IKnowledgeApi
	{
		/// <summary>
		/// startIndex has no AliasAs, so unlike the callback and ticket lists its query key is the
		/// parameter name itself; count defaults to 15.
		/// </summary>
		[Get("/api/kb/articles")]
		Task<ApiResponseWithStatus<KnowledgeItemsResult>> GetKnowledgeItems([RefitCachePrimaryKey]int startIndex, int count = 15, CancellationToken cancellationToken = default);
		/// <summary>
		/// Search takes no start index or count, so its results are not paged.
		/// </summary>
		[Get("/api/kb/article/search")]
		Task<ApiResponseWithStatus<KnowledgeSearchItemsResult>> SearchForKnowledgeItems([RefitCachePrimaryKey]
																						[AliasAs("search_term")]string searchPhrase = "",
																						 CancellationToken cancellationToken = default);
		[Get("/api/kb_filters")]
		Task<LHApiResponse<IEnumerable<FilterResponse>>> GetKnowledgeFilters([RefitCachePrimaryKey][AliasAs("operator_id")]string operatorId,
																 CancellationToken cancellationToken = default);
	}
}
