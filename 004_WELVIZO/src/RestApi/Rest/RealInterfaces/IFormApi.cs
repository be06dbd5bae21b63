/*
 * Refit interface that fetches a form window's fields, with the system name and the numeric view
 * id both placed in the route.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects;
using Refit;

namespace WELVIZO.RestApi.Rest.RealInterfaces
{
    public interface IFormApi
    {
        [Get("/api/{system}/window/{viewId}")]
        Task<ApiResponseWithStatus<IEnumerable<FormWindowField>>> GetFormWindow(string system, long viewId, CancellationToken cancellationToken = default);
    }
}
