/*
 * Refit contract that posts a sign-out for the operator whose id fills the URL path and returns a
 * status response.
 */
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Model.ApiResponses;
using Refit;

namespace WELVIZO.Services.Rest.RealInterfaces
{
    public interface IAgentApi
    {
        [Post("/api/operator/{operatorId}/logout")]
        Task<ApiResponseWithStatus<object>> LogoutAnotherAgent(string operatorId, CancellationToken cancellationToken = default);
    }
}
