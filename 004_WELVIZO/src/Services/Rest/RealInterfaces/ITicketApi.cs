/*
 * Covers one ticket's lifecycle through Refit: reading its details, accepting, acknowledging,
 * deleting, commenting, assigning or reassigning, tagging, editing watchers and creating it. It
 * also fetches form settings, priorities and categories. Most calls return ApiResponseWithStatus,
 * so callers read the outcome from that wrapper. UpdateTag and EditTicketWatcherList return a
 * plain Task and give the caller no payload.
 */
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.Ticket;
using WELVIZO.RestApi.Model.ApiResponses;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Services.Rest.Caching;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WELVIZO.Services.Rest.RealInterfaces
{
	public interface ITicketApi
	{
		[Get("/api/ticket/windows")]
		Task<ApiResponseWithStatus<List<FormSettings>>> GetFormSetting(CancellationToken cancellationToken);

		/// <summary>
		/// The fixed flags ask for hidden content, comments and tags but no actions on every call.
		/// </summary>
		[Get("/api/ticket/{ticketId}?visible_only=false&include_comments=true&include_tags=true&include_actions=false")]
		Task<ApiResponseWithStatus<TicketDetails>> GetTicket(string ticketId, CancellationToken token);

		[Post("/api/ticket/{ticketId}/accept")]
		Task<ApiResponseWithStatus<PayloadMessageContent>> Accept(string ticketId, CancellationToken cancellationToken = default);

		/// <summary>
		/// The method is named AddToFaq but posts to the acknowledge route.
		/// </summary>
		[Post("/api/ticket/{ticketId}/acknowledge")]
		Task<ApiResponseWithStatus> AddToFaq(string ticketId, CancellationToken cancellationToken = default);

		[Delete("/api/ticket/{ticketId}")]
		Task<ApiResponseWithStatus> Delete(string ticketId, CancellationToken cancellationToken = default);

		/// <summary>
		/// This route names its segment {id} where the others use {ticketId}; each parameter name
		/// must match its placeholder for Refit to fill it.
		/// </summary>
		[Post("/api/ticket/{id}/comment")]
		Task<ApiResponseWithStatus> Comment(string id, [Body] CommentTicketRequest commentRequest, CancellationToken cancellationToken = default);

		/// <summary>
		/// Reassign and Assign share the AssignTicketRequest body type and differ only in the route
		/// suffix.
		/// </summary>
		[Post("/api/ticket/{ticketId}/reassign")]
		Task<ApiResponseWithStatus> Reassign(string ticketId, [Body]AssignTicketRequest assignTicketRequest, CancellationToken cancellationToken = default);

		[Post("/api/ticket/{ticketId}/assign")]
		Task<ApiResponseWithStatus> Assign(string ticketId, [Body]AssignTicketRequest assignTicketRequest, CancellationToken cancellationToken = default);

		[Get("/api/ticket/priorities")]
		Task<ApiResponseWithStatus<IEnumerable<TicketPriority>>> GetPriorities(CancellationToken cancellationToken);

		[Get("/api/ticket/categories")]
		Task<ApiResponseWithStatus<IEnumerable<TicketCategory>>> GetCategories(CancellationToken cancellationToken);

		[Post("/api/ticket/{id}/tag")]
		[RefitRetry(3)]
		Task UpdateTag(string id, EditSystemTagRequest editSystemTagRequest, CancellationToken cancellationToken);

		/// <summary>
		/// As with callbacks, a ticket is created with a PUT on the collection path.
		/// </summary>
		[Put("/api/ticket/")]
		Task<ApiResponseWithStatus<CreateTicketResponse>> CreateTicket([Body]SubmitNewTicketRequest request, CancellationToken cancellationToken = default);

		/// <summary>
		/// [Query] flattens the request object's properties into the query string of this POST
		/// instead of sending them as a body.
		/// </summary>
		[Post("/api/ticket/{ticketId}")]
		Task EditTicketWatcherList(string ticketId, [Query] WatchTicketRequest watchTicketRequest, CancellationToken cancellationToken);
    }
}
