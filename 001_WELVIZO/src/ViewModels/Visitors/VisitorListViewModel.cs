/*
 * Lists the page visitors for the current Filter and opens a chat for the visitor that is tapped.
 * Items are fetched over REST using the operator id from the stored user token. On tablets exactly
 * one visitor is kept selected: selecting one clears the others through a PropertyChanged handler
 * attached as items arrive. Reloads, queued selection messages and the first load all re-open a
 * chat for a visitor. Two messages feed in from outside: a chat-loaded message gates IsListLoaded,
 * and a visitor-selected message taps the matching visitor. AutoReloadData replaces the list in
 * place and carries the selection over by Id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData;
using WELVIZO.Commands;
using OperatingSystem = WELVIZO.PlatformSpecific.OperatingSystem;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Messenging.Messages.Notifications;
using WELVIZO.Messenging.Observers;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Login;
using WELVIZO.Model.People;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.Utilities;
using WELVIZO.PlatformSpecific;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using static WELVIZO.Services.ServicesLocation;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Chat;
using WELVIZO.ViewModels.Tabs.Filter;
using MvvmCross;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Visitors
{
    public class VisitorListViewModel : DefaultBaseListViewModel<string, PageVisitor>, IFilteredListViewModel
    {
        private readonly IAppInfo _appInfo;
        
        public Filter Filter { get; set; }

        public VisitorListViewModel(IRestService restService, IAppInfo appInfo) : base(restService)
        {
            _appInfo = appInfo;
            // Phones treat the chat as loaded from the start. Tablets wait for
            // ChatLoadedMvxMessage, and until it arrives IsListLoaded stays false.
            IsChatLoaded = !_appInfo.IsTabletDevice;
            MessageObservers
                .AddObservers(new InvokeActionMessageObserver<ChatLoadedMvxMessage>(x => IsChatLoaded = true))
                .AddObservers(new InvokeActionMessageObserver<VisitorSelectedMessage>(msg =>
                {
                    // Matches on the adapter's Id. A visitor that is already selected is skipped,
                    // so its chat is not opened again.
                    PageVisitor visitor = ItemsSource?.Items?.FirstOrDefault(x => x.Id == msg.PersonAdapter.Id);

                    if (visitor != null && !visitor.IsSelected)
                    {
                        ItemTapped.Execute(visitor);
                    }
                }));
        }

        private bool _isChatLoaded;

        public MvxCommand<PageVisitor> DisplayCurrentPage => new MvxExceptionGuardedCommand<PageVisitor>(x => UrlDisplayService.Display(x.CurrentPage));

        public bool IsChatLoaded
        {
            get { return _isChatLoaded; }
            set
            {
                // SetProperty reports true only on an actual change. IsListLoaded depends on this
                // flag, so its notification is raised too.
                if (SetProperty(ref _isChatLoaded, value))
                {
                    RaisePropertyChanged(() => IsListLoaded);
                }
            }
        }

        public override bool ShouldPresentFirstLoadingView
        {
            get
            {
                IAppInfo appInfo = Mvx.IoCProvider.Resolve<IAppInfo>();
                // On iOS tablets the first loading view is always shown, whatever the base
                // decides.
                return (appInfo.IsTabletDevice && appInfo.OperatingSystem == OperatingSystem.Ios)
                       || base.ShouldPresentFirstLoadingView;
            }
        }

        public override bool IsListLoaded
        {
            // Loaded means both the base list and the chat have loaded.
            get { return base.IsListLoaded && IsChatLoaded; }
            set { base.IsListLoaded = value; }
        }

        public override bool ShouldPresentEmptyView
        {
            get
            {
                IAppInfo appInfo = Mvx.IoCProvider.Resolve<IAppInfo>();
                if (appInfo.IsTabletDevice && appInfo.OperatingSystem == OperatingSystem.Ios)
                {
                    // This uses base.IsListLoaded, so on iOS tablets the empty view can appear
                    // before the chat has loaded.
                    return !HasAnyItems && base.IsListLoaded && !IsRefreshingInProgress;
                }

                return base.ShouldPresentEmptyView;
            }
        }

        public override async Task Load()
        {
            await base.Load();

            // On tablets, queued selection messages are replayed to the observer set up in the
            // constructor and then dropped. Without them, the first visitor is tapped so the
            // detail pane has content. Phones do neither.
            if (MessageQueue.HasAnyMessages<VisitorSelectedMessage>() && _appInfo.IsTabletDevice)
            {
                MessageQueue.ResendAndClearMessages<VisitorSelectedMessage>();
            }
            else if (ItemsSource?.Items?.Any() == true && _appInfo.IsTabletDevice)
            {
                ItemTapped.Execute(ItemsSource.Items.FirstOrDefault());
            }
        }

        public override void Resumed()
        {
            base.Resumed();
        }

        public override void Paused()
        {
            base.Paused();
            // Selections queued while paused are discarded, so the next Load does not replay them.
            MessageQueue.ClearMessages<VisitorSelectedMessage>();
        }

        public override MvxCommand<PageVisitor> ItemTapped => new MvxExceptionGuardedCommand<PageVisitor>(pageVisitor =>
        {
            // Only tablets mark the tapped visitor. That triggers VisitorOnPropertyChanged, which
            // clears the other selections.
            if (_appInfo.IsTabletDevice)
            {
                pageVisitor.IsSelected = true;
            }
            ShowViewModel<ChatViewModel, ChatNavigationData>(new ChatNavigationData
            {
                OperatorId = CurrentOperator.Id,
                ChatOperatorId = pageVisitor.ChatOperatorId,
                SelectedFilterId = Filter.Id,
                Person = new PersonAdapter(pageVisitor)
            });
        });

        public MvxCommand ProactiveInviteCommand => new MvxExceptionGuardedCommand(() => ShowViewModel<ProactiveInviteChatViewModel>());

        protected override IObservable<IChangeSet<PageVisitor>> GetObservableChangeSet()
        {
            // The handler is detached on removal, so visitors that leave the list stop driving
            // selection here.
            return base.GetObservableChangeSet()
                .OnItemAdded(x => x.PropertyChanged += VisitorOnPropertyChanged)
                .OnItemRemoved(x => x.PropertyChanged -= VisitorOnPropertyChanged);
        }

        private void VisitorOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler reacts only when a visitor becomes selected. Clearing the others fires
            // it again, but with IsSelected false, so the cascade stops after one pass.
            if (e.PropertyName == nameof(PageVisitor.IsSelected))
            {
                if (sender is PageVisitor pageVisitor && pageVisitor.IsSelected)
                {
                    foreach (var item in ItemsSource.Items.Where(x => x != pageVisitor))
                    {
                        item.IsSelected = false;
                    }
                }
            }
        }

        protected override async Task<IEnumerable<PageVisitor>> GetItems(int startIndex)
        {
            // Without a filter, no request is made and the list is empty.
            if (Filter == null)
            {
                return Enumerable.Empty<PageVisitor>();
            }

            Response<UserToken> userTokenResponse = await GetUserToken();

            if (!userTokenResponse.IsSuccess)
            {
                // A missing token is treated as a broken precondition rather than as an empty
                // result.
                throw new InvalidOperationException("UserToken at this point has to be in storage.");
            }

            Response<LHApiResponse<PageVisitorsResponse>> result = await RestService.Execute<IVisitorsApi, LHApiResponse<PageVisitorsResponse>>
            (
                api => api.GetPageVisitors(userTokenResponse.Results.OperatorData.Id, Filter.Id)
            );

            if (!result.IsSuccess)
            {
                // A failed request yields an empty list instead of an error.
                return Enumerable.Empty<PageVisitor>();
            }
            foreach (var visitor in result.Results.Payload.Visitors)
            {
                // Each visitor is stamped with the current operator's id before it is returned.
                visitor.CurrentOperatorId = CurrentOperator.Id;
            }

            return result.Results.Payload.Visitors;
        }

        public override void OnReload(IExtendedList<PageVisitor> innerList, IEnumerable<PageVisitor> itemsToReload)
        {
            base.OnReload(innerList, itemsToReload);
            PageVisitor selectedPageVisitor;
            // After the base reload, the selection is kept on tablets. If the selected visitor's
            // Id (say 7) is among the new items, that item is selected and tapped. Otherwise the
            // first new item is, and with no items nothing happens.
            if (_appInfo.IsTabletDevice)
            {
                selectedPageVisitor = innerList.FirstOrDefault(x => x.IsSelected);
                PageVisitor selectedPageVisitorAfterReload = null;
                if (selectedPageVisitor != null)
                {
                    selectedPageVisitorAfterReload = itemsToReload.FirstOrDefault(x => x.Id.Equals(selectedPageVisitor.Id));
                }

                if(selectedPageVisitorAfterReload == null)
                {
                    selectedPageVisitorAfterReload = itemsToReload.FirstOrDefault();
                }

                if (selectedPageVisitorAfterReload != null)
                {
                    selectedPageVisitorAfterReload.IsSelected = true;
                    ItemTapped.Execute(selectedPageVisitorAfterReload);
                }
            }
        }

        public async Task AutoReloadData()
        {
            // Auto refresh is skipped until the list and the chat have both loaded.
            if (!IsListLoaded)
            {
                return;
            }

            try
            {
                IEnumerable<PageVisitor> itemsToReload = await GetItemsForRefresh();
                
                ItemsSource.Edit(innerList =>
                                 {
                                     // Only the selection flag is carried over to the matching new
                                     // object. Unlike OnReload, nothing is tapped and there is no
                                     // fallback to the first item. The flag is set before the item
                                     // is added, while its handler is not yet attached.
                                     if (_appInfo.IsTabletDevice)
                                     {
                                         PageVisitor selectedPageVisitor = innerList.FirstOrDefault(x => x.IsSelected);
                                         if (selectedPageVisitor != null)
                                         {
                                             PageVisitor pageVisitorToConnect = itemsToReload.FirstOrDefault(x => x.Id.Equals(selectedPageVisitor.Id));
                                             if (pageVisitorToConnect != null)
                                             {
                                                 pageVisitorToConnect.IsSelected = true;
                                             }
                                         }
                                     }
                                    
                                     // Clearing and refilling inside one Edit lets subscribers see
                                     // a single batched change.
                                     innerList.Clear();
                                     innerList.AddRange(itemsToReload);
                                 });
            }
            catch (Exception e)
            {
                // Failures go to ExceptionGuard and are not rethrown to the caller.
                ExceptionGuard.OnException(e);
            }
        }
    }
}
