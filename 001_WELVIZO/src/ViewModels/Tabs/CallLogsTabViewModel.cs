/*
 * Call log tab over several filter lists. While the tab is active, a refresh job runs, and a
 * refresh request message reloads the selected list. An update message changes matching call logs
 * in place in every list. Resumed first replays queued update messages and then starts the job.
 * Paused and Dispose both stop it.
 */
using System.Linq;
using WELVIZO.Commands;
using WELVIZO.ViewModels.Tickets.Filter;
using WELVIZO.ViewModels.Tickets;
using WELVIZO.ViewModels.Tabs;
using WELVIZO.ViewModels.Tabs.Filter;
using WELVIZO.Configuration.Constants;
using WELVIZO.Messenging.Messages.CallLogClosedMessage;
using WELVIZO.Messenging.Messages.Visitor;
using WELVIZO.Messenging.Observers;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Services.Jobs;
using WELVIZO.Services.Storage;
using static WELVIZO.Services.ServicesLocation;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Tabs
{
    public class CallLogsTabViewModel : BaseFilterTabViewModel<CallLogsListViewModel, LoadableItemViewModel<CallLog>>
    {
        /// <summary>
        /// Timer comes from the statically imported ServicesLocation, and the storage service is
        /// resolved from the MvvmCross IoC container when the view model is created.
        /// </summary>
        private readonly Job _callListRefreshJob = new CallListRefreshJob(Timer, MvvmCross.Mvx.IoCProvider.Resolve<IStorageService>());

        public CallLogsTabViewModel()
        {
            MessageObservers.AddObservers(new InvokeActionMessageObserver<CallListRefreshRequestMessage>(async msg =>
            {
                // SelectedViewModel is null-checked here, as in Resumed.
                if (SelectedViewModel != null)
                {
                    await SelectedViewModel.AutoReloadData();
                }
            }));

            MessageObservers.AddObservers(new InvokeActionMessageObserver<CallLogUpdatedMvxMessage>(
                msg =>
                {
                    foreach (var callLogsListViewModel in FilterLists)
                    {
                        // Lists that have not loaded yet are skipped.
                        if (callLogsListViewModel.Items == null) continue;
                        // Every list holding a call log with this Id is updated, so the same call
                        // log is changed in each list that shows it.
                        foreach (var callLog in callLogsListViewModel.Items.Where(x =>
                            x.Item.Id == msg.CallLog.Id))
                        {
                            callLog.Item.DepartmentName = msg.CallLog.DepartmentName;
                            callLog.Item.AssignedOperatorName = msg.CallLog.AssignedOperatorName;
                            callLog.Item.Status = msg.CallLog.Status;
                            // Raising these change events refreshes the bound rows without
                            // reloading the list.
                            callLog.Item.OnTitleSubtitleChanged();
                            callLog.OnItemChanged();
                        }
                    }
                }));
        }
        
        public MvxCommand FiltersMaintenceCommand => new MvxExceptionGuardedCommand(() =>
        {
            ShowViewModel<CallLogFilterListViewModel>();
        });

        public MvxCommand<string> SearchCommand => new MvxExceptionGuardedCommand<string>(x =>
        {
            x = x ?? string.Empty;
            // Hidden lists only remember the word, and the search runs on the selected list alone.
            foreach (var listViewModel in FilterLists.Where(y => y != SelectedViewModel))
            {
                listViewModel.RecentSearchWord = x;
            }
            SelectedViewModel.OnSearch(x);
        });

        protected override async void OnSelectedFilterChanged()
        {
            base.OnSelectedFilterChanged();
            if (SelectedViewModel != null)
            {
                await SelectedViewModel?.ReloadData();
            }
        }

        public override async void Resumed()
        {
            base.Resumed();
            // Replays and clears any queued call log update messages, so the lists pick up those
            // changes before the job restarts.
            MessageQueue.ResendAndClearMessages<CallLogUpdatedMvxMessage>();
            _callListRefreshJob.Start();
            if (SelectedViewModel != null)
            {
                await SelectedViewModel.AutoReloadData();
            }
        }

        public override void Paused()
        {
            base.Paused();
            _callListRefreshJob.Stop();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Stopping here as well means the job does not outlive the view model when it is
            // disposed without being paused first.
            _callListRefreshJob.Stop();
        }

        protected override string FilterCacheKey => AkavacheKeys.CallLogFiltersCacheKey;

        public override MvxCommand PickFilterCommand => new MvxExceptionGuardedCommand(() => ShowViewModel<PickFilterViewModel>());
    }
}
