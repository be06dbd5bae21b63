/*
 * Reads the list of canned response sets, then the items of one set by id, with both results
 * wrapped in LHApiResponse.
 */
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Services.Rest.Caching;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.CannedResponseSets;
using Refit;

namespace WELVIZO.Services.Rest.RealInterfaces
{
	public interface ICannedSetsApi
	{
        [Get("/api/canned_sets")] 
        Task<LHApiResponse<CannedResponseSets>> GetCannedResponseSets(CancellationToken cancelToken = default);

        /// <summary>
        /// The id fills the route segment and is the only parameter marked RefitCachePrimaryKey.
        /// </summary>
        [Get("/api/canned_sets/{id}/items")]
        Task<LHApiResponse<CannedResponseSetContent>> GetCannedResponseSetContent([RefitCachePrimaryKey]string id, CancellationToken cancelToken = default);       
	}
}
