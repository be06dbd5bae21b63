/*
 * Declares the Refit routes for a single callback record under /api/callback. Through them a
 * caller can read the record with its tags, accept it, assign or reassign it to an agent, add a
 * comment, delete it, update its tag and create a new one. It also reads the callback form
 * settings. Refit builds the implementation, filling each {id} segment from the parameter of the
 * same name. The CancellationToken is passed to the HTTP call and is not sent to the server.
 */
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.RestApi;
using WELVIZO.Services.Rest.Caching;
using WELVIZO.RestApi.Model.ApiResponses;
using WELVIZO.RestApi.Model.Requests;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WELVIZO.Services.Rest.RealInterfaces
{
    public interface ICallLogApi
    {
        /// <summary>
        /// The include_tags=true flag is fixed in the route, so every Get asks for tags; only id is
        /// marked RefitCachePrimaryKey.
        /// </summary>
        [Get("/api/callback/{id}?include_tags=true")]
        Task<ApiResponseWithStatus<CallLogDetailsResponse>> Get([RefitCachePrimaryKey]string id, CancellationToken cancellationToken = default);
        [Post("/api/callback/{id}/accept")]
        Task<ApiResponseWithStatus> Accept(string id, CancellationToken cancellationToken = default);
        [Post("/api/callback/{id}/assign/")]
        Task<ApiResponseWithStatus> Assign(string id, AssignCallLogRequest agentId, CancellationToken cancellationToken = default);

		[Post("/api/callback/{id}/reassign/")]
		Task<ApiResponseWithStatus> Reassign(string id, AssignCallLogRequest agentId, CancellationToken cancellationToken = default);

		[Post("/api/callback/{id}/comment")]
        Task<ApiResponseWithStatus> AddNote(string id, AddNoteRequest addNoteRequest, CancellationToken cancellationToken = default);

        /// <summary>
        /// Delete and UpdateTag return a plain Task, so callers get no response payload, only
        /// completion or an exception.
        /// </summary>
        [Delete("/api/callback/{id}")]
        Task Delete(string id, DeleteCallNotesRequest deleteCallNotesRequest, CancellationToken cancellationToken);

        [Post("/api/callback/{id}/tag")]
        [RefitRetry(3)]
        Task UpdateTag(string id, EditSystemTagRequest editSystemTagRequest, CancellationToken cancellationToken);

        [Get("/api/callback/windows")]
        Task<ApiResponseWithStatus<List<FormSettings>>> GetFormSetting(CancellationToken cancellationToken);
        /// <summary>
        /// A new callback is created with a PUT on the collection path, not a POST; [Body] sends
        /// the request object as the payload.
        /// </summary>
        [Put("/api/callback/")]
        Task<ApiResponseWithStatus<CreateCallResponse>> CreateCallback([Body]SubmitNewCallRequest request, CancellationToken cancellationToken = default);
    }
}
