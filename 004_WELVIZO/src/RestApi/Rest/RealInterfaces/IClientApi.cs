/*
 * Refit interface with one call that fetches the tags available to a department, whose id goes in
 * the route.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.CallLogs;
using Refit;

namespace WELVIZO.RestApi.Rest.RealInterfaces
{
    public interface IClientApi
    {
        [Get("/api/department/{departmentId}/tags")]
        Task<LHApiResponse<IEnumerable<SystemTag>>> GetAvailableTags(string departmentId, CancellationToken cancellationToken = default);
    }
}
