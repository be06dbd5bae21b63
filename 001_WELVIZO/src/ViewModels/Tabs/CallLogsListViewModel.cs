/*
 * Shows a paged, searchable list of call logs, fetching each page from the call-log REST API and
 * wrapping every entry in a loadable item view model. On tablets it keeps one entry selected,
 * tapping an item after a load, a reload, a newly created call or a selection message so the
 * detail side follows the list. Message observers registered in the constructor insert created
 * calls at the top, select a call by id, and mark callback details as loaded, a flag that also
 * gates IsListLoaded. Selection stays exclusive because every item in the source is watched for
 * IsSelected changes.
 */
using DynamicData;
using DynamicData.Binding;
using WELVIZO.Commands;
using LHOperatingSystem = WELVIZO.PlatformSpecific.OperatingSystem;
using WELVIZO.Commands.CallLogsRelated;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Calls;
using WELVIZO.Messenging.Messages.Notifications;
using WELVIZO.Messenging.Observers;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.PlatformSpecific;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using static WELVIZO.Services.ServicesLocation;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Tabs.Filter;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace WELVIZO.ViewModels.Tabs
{
    public class CallLogsListViewModel : AbstractBaseSearchListViewModel<string, LoadableItemViewModel<CallLog>, LoadableItemViewModel<CallLog>>, IFilteredListViewModel, IDataLoadingViewModel
    {
        private readonly IRestService _restService;
        private readonly IAppInfo _appInfo;

        public CallLogsListViewModel(IRestService restService, IAppInfo appInfo) : base(restService)
        {
            _restService = restService;
            _appInfo = appInfo;
            // On tablets the list counts as loaded only after a callback-details message arrives;
            // on other devices the flag starts true, so IsListLoaded follows the base value alone.
            IsCallbackLoaded = !_appInfo.IsTabletDevice;

            MessageObservers
                .AddObservers(new InvokeActionMessageObserver<ItemPublishedMvxMessage<WELVIZO.Model.ServiceObjects.ResponseResults.CreateCallResponse>>(OnCallLogCreateMessage)).AddObservers(new InvokeActionMessageObserver<CallbackDetailsLoadedMvxMessage>((msg) =>
                {
                    IsCallbackLoaded = true;
                }))
                .AddObservers(new InvokeActionMessageObserver<CallSelectedMessage>((msg) =>
                {
                    // An unknown id does nothing, and a call that is already selected is not
                    // tapped again, so a repeated message does not re-run the tap command.
                    var call = ItemsSource?.Items?.FirstOrDefault(x => x.Item.Id == msg.CallId);
                    if (call != null && !call.Item.IsSelected)
                    {
                        ItemTapped.Execute(call);
                    }
                }));
        }
        private bool _isCallbackLoaded;
        public bool IsCallbackLoaded
        {
            get
            {
                return _isCallbackLoaded;
            }
            set
            {
                // IsListLoaded depends on this flag, so its change is raised here.
                if (SetProperty(ref _isCallbackLoaded, value))
                {
                    RaisePropertyChanged(() => IsListLoaded);
                }
            }
        }

        public override bool ShouldPresentFirstLoadingView
        {
            get
            {
                var appInfo = Mvx.IoCProvider.Resolve<IAppInfo>();
                // On an iOS tablet the first loading view is shown whatever the base rule decides.
                return (appInfo.IsTabletDevice &&
                        appInfo.OperatingSystem == LHOperatingSystem.iOS) ||
                        base.ShouldPresentFirstLoadingView;
            }
        }

        public override bool ShouldPresentEmptyView
        {
            get
            {
                var appInfo = Mvx.IoCProvider.Resolve<IAppInfo>();
                if (appInfo.IsTabletDevice && appInfo.OperatingSystem == LHOperatingSystem.iOS)
                {
                    // Uses the base loaded flag rather than the overridden IsListLoaded, so on iOS
                    // tablets the empty view can appear before callback details have loaded.
                    return !HasAnyItems && base.IsListLoaded && !IsRefreshingInProgress;
                }
                return base.ShouldPresentEmptyView;
            }
        }

        /// <summary>
        /// Reads combine the base flag with the callback flag, while writes reach only the base
        /// flag, so setting it true still reads false until callback details are loaded.
        /// </summary>
        public override bool IsListLoaded { get => base.IsListLoaded && IsCallbackLoaded; set => base.IsListLoaded = value; }

        public override async Task Load()
        {
            await base.Load();

            //Sending this message to make UI update so we can select the first item in the call log list
            if (MessageQueue.HasAnyMessages<CallSelectedMessage>() && _appInfo.IsTabletDevice)
            {
                // The early return lets a queued selection win over the default tap on the first
                // item below.
                MessageQueue.ResendAndClearMessages<CallSelectedMessage>();
                return;
            }

            if (ItemsSource?.Items?.Any() == true && _appInfo.IsTabletDevice)
            {
                ItemTapped.Execute(ItemsSource.Items?.FirstOrDefault());
            }
        }

        public override void Resumed()
        {
            base.Resumed();
            // Replays create messages queued while the screen was paused, so their calls are
            // inserted into the list once it is active again.
            MessageQueue.ResendAndClearMessages<ItemPublishedMvxMessage<WELVIZO.Model.ServiceObjects.ResponseResults.CreateCallResponse>>();
        }

        public override void Paused()
        {
            base.Paused();

            if (_appInfo.IsTabletDevice)
            {
                // Pending selection requests are dropped on tablets, so Load has none to replay
                // after the screen returns.
                MessageQueue.ClearMessages<CallSelectedMessage>();
            }
        }

        /// <summary>
        /// A new command is built on every read of this property.
        /// </summary>
        public override MvxCommand<LoadableItemViewModel<CallLog>> ItemTapped => new TransferToCallLogAsyncCommandBuilder<string>(_restService, this, _appInfo).BuildCommand();

        public WELVIZO.Model.ServiceObjects.Tickets.Filter Filter { get; set; }

        protected override IObservable<IChangeSet<LoadableItemViewModel<CallLog>>> GetObservableChangeSet()
        {
            // Handlers are attached as items enter the source and detached as they leave, so
            // removed call logs no longer clear the selection of the others.
            return ItemsSource.Connect()
                              .Distinct()
                              .OnItemAdded(x => x.Item.PropertyChanged += CallLogOnPropertyChanged)
                              .OnItemRemoved(x => x.Item.PropertyChanged -= CallLogOnPropertyChanged);
        }

        private void CallLogOnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(CallLog.IsSelected))
            {
                var callLog = sender as CallLog;
                if (callLog?.IsSelected == true)
                {
                    // Other entries are found by reference. Clearing them raises IsSelected again,
                    // but with false, so the handler stops there instead of recursing.
                    var allCallLogsAsLoadable = ItemsSource.Items.Select(x => x.Item).Where(x => x != callLog);
                    foreach (var otherCallLog in allCallLogsAsLoadable)
                    {
                        otherCallLog.IsSelected = false;
                    }
                }
            }
        }

        public override void OnSearch(string word)
        {
            base.OnSearch(word);
            if (Items == null)
            {
                return;
            }
            foreach (var itemLoadableItemViewModel in Items)
            {
                // Runs after the base search, making each current item raise its title and
                // subtitle change.
                itemLoadableItemViewModel.Item.OnTitleSubtitleChanged();
            }
        }

        protected override async Task<IEnumerable<LoadableItemViewModel<CallLog>>> GetItemsWithSearchFilter(int startIndex, string searchBy = null)
        {
            // Null is turned into an empty string, so it takes the plain listing path below.
            searchBy = searchBy ?? string.Empty;
            IEnumerable<CallLog> callLogs = Enumerable.Empty<CallLog>();
            // Terms shorter than three characters fall back to the unfiltered page: "ab" calls
            // GetCallLogs, while "abc" calls Search, both from startIndex with the same page size.
            if (searchBy.Length >= 3)
            {
                var serviceResult = await _restService.Execute<ICallLogsApi, Model.ApiResponses.ApiResponseWithStatus<Model.ServiceObjects.ResponseResults.CallLogsResult>>((api) => api.Search(searchBy, startIndex, pageSize));
                if (serviceResult.IsSuccess && serviceResult.Results.Status == "ok")
                {
                    callLogs = serviceResult.Results.Payload.CallLogs;
                }
            }
            else
            {
                var serviceResult = await _restService.Execute<ICallLogsApi, Model.ApiResponses.ApiResponseWithStatus<Model.ServiceObjects.ResponseResults.CallLogsResult>>((api) => api.GetCallLogs(startIndex, pageSize));

                // A failed call or a status other than "ok" leaves the result empty instead of
                // throwing.
                if (serviceResult.IsSuccess && serviceResult.Results.Status == "ok")
                {
                    callLogs = serviceResult.Results.Payload.CallLogs;
                }
            }
            // Materialised into a list so the item view models are created once, not on each
            // enumeration.
            return callLogs.Select(x => new LoadableItemViewModel<CallLog>(x)).ToList();
        }

        public override void OnReload(IExtendedList<LoadableItemViewModel<CallLog>> innerList, IEnumerable<LoadableItemViewModel<CallLog>> itemsToReload)
        {
            base.OnReload(innerList, itemsToReload);

            if (_appInfo.IsTabletDevice)
            {
                // A selection is kept across a reload by matching Id against the reloaded items;
                // if that id is gone, the first reloaded item is chosen, and an empty reload taps
                // nothing.
                var selected = innerList.FirstOrDefault(x => x.Item.IsSelected);
                LoadableItemViewModel<CallLog> selectedToReload = null;
                if (selected != null)
                {
                    selectedToReload = itemsToReload.FirstOrDefault(x => x.Item.Id.Equals(selected.Item.Id));
                }
                if (selectedToReload == null)
                {
                    selectedToReload = itemsToReload.FirstOrDefault();
                }

                if (selectedToReload != null)
                {
                    // The item is marked selected before the tap, so the list shows the selection
                    // even when the tap command does not set it.
                    selectedToReload.Item.IsSelected = true;
                    ItemTapped.Execute(selectedToReload);
                }
            }
        }


        /// <summary>
        /// Built anew on every read, like ItemTapped.
        /// </summary>
        public MvxCommand AddCallback => new TransferToAddCallLogAsyncGuardedCommandBuilder(this, _restService).BuildCommand();

        public async Task AutoReloadData()
        {
            // Skipped until the first load has finished.
            if (IsListLoaded)
            {
                // Before the first load has finished, including on tablets still waiting for
                // callback details, nothing is reloaded.
                await ReloadData();
            }
        }

        private void OnCallLogCreateMessage(ItemPublishedMvxMessage<WELVIZO.Model.ServiceObjects.ResponseResults.CreateCallResponse> msg)
        {
            // The new call goes in at index 0, so on tablets the tap below on the first item
            // selects exactly this call.
            ItemsSource.Insert(0, new LoadableItemViewModel<CallLog>(CallLog.FromDetails(msg.PublishedItem.CallLogDetails)));
            if (ItemsSource?.Items?.Any() == true && _appInfo.IsTabletDevice)
            {
                ItemTapped.Execute(ItemsSource.Items?.FirstOrDefault());
            }
        }
    }
}
