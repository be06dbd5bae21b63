/*
 * Periodically reloads the current agent's ticket and visitor filters through the filters service
 * and publishes each list on the messenger. When no agent is cached, a tick does nothing except
 * reschedule. The finally block also reschedules after failures and exceptions.
 */
using System;
using WELVIZO.Messenging.Messages.Filters;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Services.Filters;
using WELVIZO.Services.Storage;
using WELVIZO.Services.Timer;
using static WELVIZO.Services.ServicesLocation;

namespace WELVIZO.Services.Jobs
{
    public class FiltersListRefreshJob : Job
    {
        private readonly IFiltersService _filtersService;
        private readonly IStorageService _storageService;

        public FiltersListRefreshJob(ITimer timer, IFiltersService filtersService, IStorageService storageService) :
            base(timer)
        {
            _filtersService = filtersService;
            _storageService = storageService;
        }

        protected override async void OnExecuted(Action completionHandler)
        {
            try
            {
                var interval = SettingsConstants.RefreshFiltersListIntervalInMinutes;

                // The period is set only here. Unless a caller sets it, the first wait uses the
                // base class's 30 seconds and later waits use the configured minutes.
                ExecutePeriod = TimeSpan.FromMinutes(interval);

                var agent =
                    await _storageService.SafeGet<Agent>(Configuration.Constants.AkavacheKeys.CurrentAgentCacheKey);

                if (agent != null)
                {
                    var updateResponse = await _filtersService.UpdateFilters(agent.Id);

                    if (updateResponse.IsSuccess)
                    {
                        // Ticket filters are published before visitor filters. An unsuccessful
                        // response sends neither message.
                        Messenger.Publish(new TicketsFiltersListRefreshRequestMessage(this,
                            updateResponse.Results.TicketFilters));

                        Messenger.Publish(new VisitorsFiltersListRefreshRequestMessage(this,
                            updateResponse.Results.VisitorsFilters));
                    }
                }
            }
            catch (Exception e)
            {
                ExceptionGuard.OnException(e);
            }
            finally
            {
                completionHandler();
            }
        }
    }
}
