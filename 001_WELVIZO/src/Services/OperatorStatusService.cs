/*
 * Switches an operator between online and offline on the server, then copies the server's answer
 * into the local agent object and cache. The request asks for the opposite of the agent's current
 * IsOnline flag. The reply must pass two checks, its own status field and then the general success
 * flag, before anything local changes. Only after both pass does it update the agent and store it
 * under the current-agent cache key.
 */
using System;
using System.Threading.Tasks;
using WELVIZO.Configuration.Constants;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Storage;

namespace WELVIZO.Services
{
    public class OperatorStatusService
    {
        private readonly IRestService _restService;
        private readonly IStorageService _storageService;

        public OperatorStatusService(
            IRestService restService,
            IStorageService storageService
        )
        {
            _restService = restService;
            _storageService = storageService;
        }

        public async Task<Response<bool>> ToggleOperatorStatusResponse(
            Model.ServiceObjects.People.Agent currentOperator
        )
        {
            // The requested state is the inverse of the local flag, but the final flag is taken
            // from the reply payload, so the two can differ.
            var response = await _restService.Execute<IOperatorsApi, Model.ApiResponses.ApiResponseWithStatus<Model.AgentSetStatusResponse>>(api =>
                api.SetOperatorStatus(currentOperator.Id, currentOperator.IsOnline ? "offline" : "online"));

            // A null Results or a status other than "ok" (any letter case) is a failure even when
            // the call itself succeeded; marking it failed before cloning makes the bool result
            // carry that failure.
            if (!string.Equals(response.Results?.Status, "ok", StringComparison.OrdinalIgnoreCase))
            {
                response.SetAsFailureResponse();
                return response.CloneFailedResponse<bool>();
            }

            if (!response.IsSuccess)
            {
                return response.CloneFailedResponse<bool>();
            }

            currentOperator.IsChatting = false;
            // For example, a payload status of "Online" sets IsOnline to true, and any other value
            // sets it to false.
            currentOperator.IsOnline = string.Equals(response.Results.Payload.Status, "online", StringComparison.OrdinalIgnoreCase);
            // The agent is stored after it is changed, so the cached copy matches the server's
            // answer.
            await _storageService.Store(AkavacheKeys.CurrentAgentCacheKey, currentOperator);

            return new Response<bool>(currentOperator.IsOnline);
        }
    }
}
