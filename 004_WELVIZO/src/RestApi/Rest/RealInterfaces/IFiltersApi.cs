/*
 * Each list kind has its own options route and add route, while reading, updating and deleting
 * share one /api/filter/{filterId} route. Name and content travel as "name" and "content" values,
 * and the shared read and update calls also take a system string.
 */
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Model.ApiResponses;
using WELVIZO.RestApi.Model.ApiResponses;
using WELVIZO.RestApi.Model.FilterRelated;
using Refit;

namespace WELVIZO.RestApi.Rest.RealInterfaces
{
    /// <summary>
    /// Saved filters of the ticket, call-back and knowledge lists: the fields a new filter can
    /// have, adding, reading and deleting one.
    /// </summary>
    public interface IFiltersApi
    {
        /// <summary>
        /// Options come back as a bare FilterSettingsResponse rather than inside a status wrapper.
        /// </summary>
        [Get("/api/ticket_filter/options")]
        Task<FilterSettingsResponse> GetTicketFilterOptions([AliasAs("operator_id")] string operatorId, CancellationToken cancellationToken = default);

        [Get("/api/callback_filter/options")]
        Task<FilterSettingsResponse> GetCallLogsFilterOptions([AliasAs("operator_id")] string operatorId, CancellationToken cancellationToken = default);

        [Get("/api/kb_filter/options")]
        Task<FilterSettingsResponse> GetKnowledgeFilterOptions([AliasAs("operator_id")] string operatorId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Adding and updating take no cancellation token, unlike the options and delete calls.
        /// </summary>
        [Put("/api/ticket_filter")]
        Task<ApiResponseWithStatus> AddTicketFilter([AliasAs("name")] string filterName, [AliasAs("content")] string filterContent);

        [Put("/api/callback_filter")]
        Task<ApiResponseWithStatus> AddCallbackFilter([AliasAs("name")] string filterName, [AliasAs("content")] string filterContent);

        [Put("/api/kb_filter")]
        Task<ApiResponseWithStatus> AddKnowledgeFilter([AliasAs("name")] string filterName, [AliasAs("content")] string filterContent);

        [Get("/api/filter/{filterId}")]
        Task<ApiResponseWithStatus<FilterDetailsPayload>> GetFilterDetails(string filterId, string system);

        /// <summary>
        /// Posts to the route that GetFilterDetails reads, so only the HTTP method separates
        /// reading from updating.
        /// </summary>
        [Post("/api/filter/{filterId}")]
        Task<ApiResponseWithStatus> UpdateFilter(string filterId, string system, [AliasAs("name")] string filterName, [AliasAs("content")] string filterContent);

        [Delete("/api/filter/{filterId}")]
        Task<ApiResponseWithStatus> Delete(string filterId, CancellationToken cancellationToken = default);
    }
}
