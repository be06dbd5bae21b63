/*
 * Drives periodic call-list refreshes. On each timer tick the job rereads the refresh interval
 * from storage and uses a default when the value is zero. It reschedules itself with that period,
 * then publishes a refresh request on the messenger.
 */
using System;
using WELVIZO.Messenging.Messages.Visitor;
using WELVIZO.Services.Storage;
using WELVIZO.Services.Timer;

namespace WELVIZO.Services.Jobs
{
    public class CallListRefreshJob : Job
    {
        private readonly IStorageService _storageService;

        public CallListRefreshJob(ITimer timer, IStorageService storageService) : base(timer)
        {
            _storageService = storageService;
        }

        protected override async void OnExecuted(Action completionHandler)
        {
            var interval = await _storageService.SafeGet<int>(SettingsConstants.IntervalRefreshKey);

            if (interval == 0)
                interval = SettingsConstants.DefaultRefreshIntervalInSeconds;

            ExecutePeriod = TimeSpan.FromSeconds(interval);

            // Restarting the timer here also runs OnStarted. A stored 45 is therefore announced as
            // 45 seconds before the refresh request below is published.
            completionHandler();

            ServicesLocation.Messenger.Publish(new CallListRefreshRequestMessage(this));
        }

        protected override void OnStarted()
        {
            base.OnStarted();
            ServicesLocation.Messenger.Publish(new CallListAutoRefreshStarted(this, (int) ExecutePeriod.TotalSeconds));
        }
    }
}
