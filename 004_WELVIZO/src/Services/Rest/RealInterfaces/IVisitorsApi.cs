/*
 * Reads the visitors on a page for a given operator and filter, and the visitor filters. It also
 * reads one visitor's details, call history and navigation history, and adds a chat note, all
 * through Refit routes.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Services.Rest.Caching;
using WELVIZO.Model.ApiResponses;
using Refit;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.ServiceObjects.Visitor;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.RestApi.Model.Requests;

namespace WELVIZO.Services.Rest.RealInterfaces
{
	public interface IVisitorsApi
	{
		/// <summary>
		/// This route carries RefitRetry(5), the highest count among these interfaces; neither
		/// operatorId nor filterId is marked RefitCachePrimaryKey.
		/// </summary>
		[Get("/api/visitors")]
		[RefitRetry(5)]
		Task<LHApiResponse<PageVisitorsResponse>> GetPageVisitors([AliasAs("operator_id")]string operatorId,
												  [AliasAs("filter_id")]string filterId,
												  CancellationToken cancellationToken = default);

		[Get("/api/visitor_filters")]
		Task<LHApiResponse<IEnumerable<VisitorsFilter>>> GetFilters([RefitCachePrimaryKey][AliasAs("operator_id")]string operatorId,
													CancellationToken cancellationToken = default);

		/// <summary>
		/// Each of the per-visitor reads marks its id with RefitCachePrimaryKey.
		/// </summary>
		[Get("/api/visitor/{id}/")]
		Task<LHApiResponse<VisitorGeneralDetails>> GetDetails([RefitCachePrimaryKey]string id, CancellationToken cancellationToken = default);

		[Get("/api/visitor/{id}/call_history")]
		Task<LHApiResponse<VisitorDetailsCallHistory>> GetCallHistory([RefitCachePrimaryKey]string id,
													   CancellationToken cancellationToken = default);

		[Get("/api/visitor/{id}/nav_history")]
		Task<LHApiResponse<IEnumerable<NavigationHistoryItem>>> GetNavigationHistory([RefitCachePrimaryKey] string id,
		   CancellationToken cancellationToken = default);

		/// <summary>
		/// The note is sent with a PUT rather than a POST, and addChatNoteRequest has no [Body]
		/// attribute.
		/// </summary>
		[Put("/api/visitor/{id}/note")]
		Task<ApiResponseWithStatus> AddChatNote(string id, AddChatNoteRequest addChatNoteRequest, CancellationToken cancellationToken);
	}
}
