/*
 * Refit contract: ResetPassword posts a ResetPasswordRequest as the request body to
 * /api/password/reset and expects no content back.
 */
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.RestApi.Model.Requests;
using Refit;

namespace WELVIZO.RestApi.Rest.RealInterfaces
{
    public interface ILoginEndpointApi
    {
        [Post("/api/password/reset")]
        Task ResetPassword([Body] ResetPasswordRequest request, CancellationToken cancellationToken = default);
    }
}
