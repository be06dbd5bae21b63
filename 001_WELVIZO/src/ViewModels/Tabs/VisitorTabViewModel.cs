/*
 * Visitor tab built on the filter tab base, with a timed job that refreshes the visitor list. The
 * constructor registers message observers. A refresh request reloads the selected list, and a
 * refresh-finished message restarts the job if it is running. Chat session and operator messages
 * update the matching visitors in every filter list. Load creates and starts the job with the
 * interval read from storage, where 0 means the default. Paused and Dispose stop the job. Resumed
 * and a change of filter read the interval again, restart the job and reload the selected list.
 */
using System;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using MvvmCross.Commands;
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Commands;
using WELVIZO.ViewModels.Tickets.Filter;
using WELVIZO.Configuration.Constants;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Visitor;
using WELVIZO.Messenging.Observers;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Services;
using WELVIZO.Services.Jobs;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Storage;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Tabs.Filter;
using WELVIZO.ViewModels.Tickets;
using WELVIZO.ViewModels.Visitors;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Visibility;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.ViewModels.Chat;

namespace WELVIZO.ViewModels.Tabs
{
    public class VisitorTabViewModel : BaseFilterTabViewModel<VisitorListViewModel, PageVisitor>
    {
        private readonly IStorageService _storageService;
        private Job visitorListRefreshJob;

        public VisitorTabViewModel(IStorageService storageService)
        {
            _storageService = storageService;
            this.MessageObservers
                .AddObservers(new InvokeActionMessageObserver<VisitorListRefreshRequestMessage>(
                    async msg => { if (SelectedViewModel != null) await SelectedViewModel.AutoReloadData(); }))
                .AddObservers(new InvokeActionMessageObserver<RefreshFinishedActionExecutedMvxMessage>(msg =>
                {
                    // The restart happens only while the job runs, so a job stopped by Paused is
                    // not started again by this message. Stopping and then starting again resets
                    // its timing.
                    if (visitorListRefreshJob?.IsRunning ?? false)
                    {
                        visitorListRefreshJob?.Stop();
                        visitorListRefreshJob?.Start();
                    }
                }));
            MessageObservers.AddObservers(new InvokeActionMessageObserver<ChatSessionVisitorUpdatedMessage>(msg =>
                                  {
                                      // Every filter list is searched, because the same visitor
                                      // can appear in several lists. Only the first match in each
                                      // list is updated.
                                      foreach (var viewModel in FilterLists)
                                      {
                                          var visitor = viewModel.Items?.FirstOrDefault(x => x.Id == msg.Visitor.Id);

                                          if (visitor != null)
                                          {
                                              // The status is copied only while the visitor has no
                                              // chat session yet. The session id below is replaced
                                              // in every case, including by a null or empty value.
                                              if (string.IsNullOrEmpty(visitor.ChatSessionId))
                                              {
                                                  visitor.CurrentStatus = msg.Visitor.Status;
                                              }

                                              visitor.ChatSessionId = msg.Visitor.ChatSessionId;
                                          }
                                      }
                                  }))
                            .AddObservers(new InvokeActionMessageObserver<ChatOperatorIdChangedMessage>(
                                                  msg =>
                                                  {
                                                      foreach (var viewModel in FilterLists)
                                                      {
                                                          var visitor = viewModel.Items?.FirstOrDefault(x => x.Id == msg.VisitorId);

                                                          if (visitor != null)
                                                          {
                                                              // Applies the new operator id to the first matching
                                                              // visitor in each filter list.
                                                              visitor.ChatOperatorId = msg.NewOperatorId;
                                                          }
                                                      }
                                                  }));
        }

        public override async Task Load()
        {
            await base.Load();
            // A zero interval falls back to the default. For example, a stored 30 gives a
            // 30-second period, while 0 gives DefaultRefreshIntervalInSeconds.
            var refreshInterval = await _storageService.SafeGet<int>(SettingsConstants.IntervalRefreshKey);
            if (refreshInterval == 0) refreshInterval = SettingsConstants.DefaultRefreshIntervalInSeconds;
            // A new job is created on each Load, driven by the shared timer service.
            visitorListRefreshJob =
                new VisitorListRefreshJob(ServicesLocation.Timer, _storageService)
                {
                    ExecutePeriod = TimeSpan.FromSeconds(refreshInterval)
                };
            visitorListRefreshJob.Start();
        }

        public override void Paused()
        {
            base.Paused();
            // The job object is kept, so Resumed can restart it with a fresh interval.
            visitorListRefreshJob?.Stop();
        }

        /// <summary>
        /// Being async void, this returns to its caller at the first await, so the restart and
        /// reload finish later.
        /// </summary>
        public override async void Resumed()
        {
            base.Resumed();
            // Queued chat messages of these two types are sent again and cleared, so the
            // constructor's observers can apply updates to the visitor lists.
            ServicesLocation.MessageQueue.ResendAndClearMessages<ChatSessionVisitorUpdatedMessage>();
            ServicesLocation.MessageQueue.ResendAndClearMessages<ChatOperatorIdChangedMessage>();
            // The job exists only after Load has run, so a resume before that starts nothing.
            if (visitorListRefreshJob != null)
            {
                var refreshInterval = await _storageService.SafeGet<int>(SettingsConstants.IntervalRefreshKey);
                if (refreshInterval == 0) refreshInterval = SettingsConstants.DefaultRefreshIntervalInSeconds;
                visitorListRefreshJob.ExecutePeriod = TimeSpan.FromSeconds(refreshInterval);
                visitorListRefreshJob?.Start();
            }

            if (SelectedViewModel != null)
            {
                await SelectedViewModel.AutoReloadData();
            }
        }

        protected override async void OnSelectedFilterChanged()
        {
            base.OnSelectedFilterChanged();
            // The job is stopped before the await, so it stays idle while the interval is read,
            // then runs again with the current stored interval.
            visitorListRefreshJob?.Stop();
            if (visitorListRefreshJob != null)
            {
                var refreshInterval = await _storageService.SafeGet<int>(SettingsConstants.IntervalRefreshKey);
                if (refreshInterval == 0) refreshInterval = SettingsConstants.DefaultRefreshIntervalInSeconds;
                visitorListRefreshJob.ExecutePeriod = TimeSpan.FromSeconds(refreshInterval);
                visitorListRefreshJob?.Start();
            }

            // Reloads the list view model for the newly selected filter, if there is one at the
            // selected index.
            if (SelectedViewModel != null)
            {
                await SelectedViewModel.ReloadData();
            }
        }

        public override MvxCommand PickFilterCommand
        {
            get
            {
                // Opens the screen for picking a filter.
                return new MvxExceptionGuardedCommand(() => ShowViewModel<PickFilterViewModel>());
            }
        }

        /// <summary>
        /// Storage key for the visitor filters that Initialize in the base class reads.
        /// </summary>
        protected override string FilterCacheKey => AkavacheKeys.VisitorsFiltersCacheKey;

        public MvxCommand ProactiveInviteCommand
        {
            get
            {
                // Opens the screen for proactively inviting a visitor to chat.
                return new MvxExceptionGuardedCommand(() => ShowViewModel<ProactiveInviteChatViewModel>());
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            // The job is stopped after the base dispose, so no further timed refresh is started.
            visitorListRefreshJob?.Stop();
        }
    }
}
