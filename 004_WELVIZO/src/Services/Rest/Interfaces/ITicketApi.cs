/*
 * Declares ticket endpoints that Refit turns into HTTP calls, each cancellable by an optional
 * token.
 */
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Model.Requests;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.Ticket;
using WELVIZO.Services.Rest.Caching;
using Refit;

namespace WELVIZO.Services.Rest.Interfaces
{
    public interface ITicketApi
    {
        /// <summary>
        /// Only this read carries the RefitCache attribute.
        /// </summary>
        [Get("/Ticket/AddDetails")]
        [RefitCache(4, 0)]
        Task<AddTicketDetails> GetAddDetails(CancellationToken cancellationToken = default);

        /// <summary>
        /// Creation uses PUT and editing uses POST on the same path, each sending its request as
        /// the body.
        /// </summary>
        [Put("/Ticket/")]
        Task<CreateTicketResponse> CreateTicket([Body] CreateTicketRequest request, CancellationToken cancellationToken = default);

        [Post("/Ticket/")]
        Task EditTicket([Body] EditTicketRequest request, CancellationToken cancellationToken = default);
    }
}
