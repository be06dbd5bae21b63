/*
 * Drives periodic visitor-list refreshes. Each tick rereads the interval stored under the same key
 * the call-list job reads and uses a default when the value is zero. The job then reschedules
 * itself and publishes a refresh request.
 */
using System;
using WELVIZO.Messenging.Messages.Visitor;
using WELVIZO.Services.Storage;
using WELVIZO.Services.Timer;
using static WELVIZO.Services.ServicesLocation;

namespace WELVIZO.Services.Jobs
{
    public class VisitorListRefreshJob : Job
    {
        private readonly IStorageService _storageService;

        public VisitorListRefreshJob(ITimer timer, IStorageService storageService) : base(timer)
        {
            _storageService = storageService;
        }

        protected override async void OnExecuted(Action completionHandler)
        {
            var interval = await _storageService.SafeGet<int>(SettingsConstants.IntervalRefreshKey);

            if (interval == 0)
                interval = SettingsConstants.DefaultRefreshIntervalInSeconds;

            ExecutePeriod = TimeSpan.FromSeconds(interval);

            completionHandler();

            Messenger.Publish(new VisitorListRefreshRequestMessage(this));
        }

        protected override void OnStarted()
        {
            base.OnStarted();

            // This runs on every restart, not only the first Start. Subscribers therefore learn
            // the current period, for example 60 once the stored interval becomes 60.
            Messenger.Publish(new VisitorListAutoRefreshStarted(this, (int) ExecutePeriod.TotalSeconds));
        }
    }
}
