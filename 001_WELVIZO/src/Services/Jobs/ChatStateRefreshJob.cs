/*
 * Polls the page-visitor list every 10 seconds until one visitor appears with a chat session, then
 * raises ChatSessionStarted and stops polling. Each tick resolves a filter id if none was
 * supplied. It then asks the visitors API for page visitors using the operator id and that filter,
 * and searches the results for the visitor id. Any other outcome reschedules the next poll,
 * including a failed response or an exception sent to the exception guard.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WELVIZO.Configuration.Constants;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.Services.Storage;
using WELVIZO.Services.Timer;
using MvvmCross;

namespace WELVIZO.Services.Jobs
{
    public class ChatStateRefreshJob : Job
    {
        private readonly IRestService _restService;
        private readonly string _visitorId;
        private readonly string _operatorId;
        private string _filterId;

        public event Action<Model.ServiceObjects.People.PageVisitor> ChatSessionStarted;

        public ChatStateRefreshJob(ITimer timer, IRestService restService, string visitorId, string operatorId,
            string filterId) : base(timer)
        {
            _restService = restService;
            _visitorId = visitorId;
            _operatorId = operatorId;
            _filterId = filterId;
            ExecutePeriod = TimeSpan.FromSeconds(10);
        }

        protected override async void OnExecuted(Action completionHandler)
        {
            try
            {
                if (_filterId == null)
                {
                    var visitorFilters = await Mvx.Resolve<IStorageService>()
                        .SafeGet<List<Filter>>(AkavacheKeys.VisitorsFiltersCacheKey);
                    // The lookup runs only while _filterId is null. With no cached filters it
                    // becomes an empty string, so later ticks do not repeat the lookup.
                    _filterId = visitorFilters?.FirstOrDefault()?.Id ?? string.Empty;
                }

                var addToQueueResponse = await _restService.Execute((IVisitorsApi api) =>
                    api.GetPageVisitors(_operatorId, _filterId, default));

                if (addToQueueResponse.IsSuccess)
                {
                    var visitor = addToQueueResponse.Results.Payload.Visitors.FirstOrDefault(x => x.Id == _visitorId);

                    if (visitor != null && !string.IsNullOrEmpty(visitor.ChatSessionId))
                        OnChatSessionStarted(visitor);
                    else completionHandler();
                }
                else completionHandler();
            }
            catch (Exception e)
            {
                ServicesLocation.ExceptionGuard.OnException(e);
                completionHandler();
            }
        }

        protected virtual void OnChatSessionStarted(Model.ServiceObjects.People.PageVisitor obj)
        {
            ChatSessionStarted?.Invoke(obj);
        }
    }
}
