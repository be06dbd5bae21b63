/*
 * Refit contract for a single ticket filter, with the id filled into the URL: the GET reads its
 * details and the POST sends a FilterUpdateDetails body to change it.
 */
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Model.FilterRelated;
using Refit;

namespace WELVIZO.Services.Rest.Interfaces
{
    public interface ITicketFilterApi
    {
        [Get("/api/ticket_filter/{id}")]
        Task<TicketFilterDetailsResponse> GetDetails(string id, CancellationToken cancellationToken = default);

        [Post("/api/ticket_filter/{id}")]
        Task Update(string id, [Body] FilterUpdateDetails updateDetails, CancellationToken cancellationToken = default);
    }
}
