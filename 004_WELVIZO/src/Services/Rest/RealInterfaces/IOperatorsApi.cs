/*
 * Reads one operator, that operator's status, the active departments and lists of operators, and
 * sets an operator's status, over Refit routes under /api.
 */
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Services.Rest.Caching;
using WELVIZO.RestApi.Model.Department;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WELVIZO.Services.Rest.RealInterfaces
{
	public interface IOperatorsApi
	{
		/// <summary>
		/// A list is returned even though a single id is requested.
		/// </summary>
		[Get("/api/operator/{id}")]
		Task<LHApiResponse<List<Agent>>> GetOperator([RefitCachePrimaryKey] string id, CancellationToken cancellationToken = default);

		[Get("/api/departments?active=true")]
		Task<LHApiResponse<IEnumerable<DepartmentResponse>>> GetDepartments(CancellationToken cancelToken);

		/// <summary>
		/// department_id is not in the route, so Refit adds it to the query string; GetDOperators
		/// calls the same path without it.
		/// </summary>
		[Get("/api/operators")]
		Task<LHApiResponse<IEnumerable<Agent>>> GetDepartment(string department_id, CancellationToken cancellationToken);

		/// <summary>
		/// online=true is fixed in the route, and department_id is appended to the query beside it.
		/// </summary>
		[Get("/api/operators?online=true")]
		Task<LHApiResponse<IEnumerable<Agent>>> GetDepartmentWithOnlineOperators(string department_id, CancellationToken cancellationToken);

		[Get("/api/operators")]
		Task<LHApiResponse<IEnumerable<Agent>>> GetDOperators(CancellationToken cancelToken = default);

		[Get("/api/operator/{id}/status")]
		Task<LHApiResponse<OperatorStatus>> GetOperatorStatus(string id, CancellationToken cancellationToken);

		/// <summary>
		/// The status string becomes a path segment, so its value travels in the URL, not in a
		/// body.
		/// </summary>
		[Post("/api/operator/{id}/status/{status}")]
        Task<ApiResponseWithStatus<AgentSetStatusResponse>> SetOperatorStatus(string id, string status, CancellationToken cancelToken = default);
	}
}
