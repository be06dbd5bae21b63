/*
 * Every 30 seconds, fetches the cached agent's online status from the operators API and writes it
 * back into the cached agent. It then raises OnlineStateUpdated with the new value. A missing
 * agent or a failed response leaves the cache unchanged and raises nothing. The finally block
 * reschedules the job whether the call succeeds, fails or throws, and exceptions go to the
 * exception guard.
 */
using System;
using WELVIZO.Configuration.Constants;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.Services.Storage;
using WELVIZO.Services.Timer;
using static WELVIZO.Services.ServicesLocation;

namespace WELVIZO.Services.Jobs
{
    public class UpdateCurrentOperatorOnlineStateJob : Job
    {
        private readonly IRestService _restService;
        private readonly IStorageService _storageService;

        public UpdateCurrentOperatorOnlineStateJob(ITimer timer, IRestService restService,
            IStorageService storageService) : base(timer) {

            _restService = restService;
            _storageService = storageService;

            ExecutePeriod = TimeSpan.FromSeconds(30);
        }

        protected override async void OnExecuted(Action completionHandler)
        {
            try
            {
                var agent = await _storageService.SafeGet<Model.ServiceObjects.People.Agent>(AkavacheKeys.CurrentAgentCacheKey);
                if (agent != null)
                {
                    var response = await _restService.Execute((IOperatorsApi api) => api.GetOperatorStatus(agent.Id, default));
                    if (response.IsSuccess)
                    {
                        agent.IsOnline = response.Results.Payload.IsOnline;

                        // The store is awaited before the event fires. Handlers that reread the
                        // current agent from storage therefore see the updated IsOnline.
                        await _storageService.Store(AkavacheKeys.CurrentAgentCacheKey, agent);

                        OnOnlineStateUpdated(agent.IsOnline);
                    }
                }
            }
            catch (Exception e)
            {
                ServicesLocation.ExceptionGuard.OnException(e);
            }
            finally
            {
                completionHandler();
            }
        }

        public event Action<bool> OnlineStateUpdated;

        protected virtual void OnOnlineStateUpdated(bool obj)
        {
            OnlineStateUpdated?.Invoke(obj);
        }
    }
}
