/*
 * Keeps a paged, searchable list of tickets in step with the rest of the app. Pages of 20 come
 * from the tickets API: a server search once the term has three or more characters, or else the
 * current operator's tickets. Messenger observers added in the constructor put newly created
 * tickets at the top, copy status and assignee changes onto matching rows, and delete removed
 * ones, while Resumed replays such messages queued in the background. Each ticket's
 * PropertyChanged is hooked while it is in the list so that selecting one clears the others, and
 * on tablets the first ticket is opened after loading or creating.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reactive.Linq;
using System.Threading.Tasks;
using DynamicData;
using WELVIZO.Commands;
using WELVIZO.Commands.TicketRelated;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.Utilities;
using WELVIZO.PlatformSpecific;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;
using Newtonsoft.Json;

namespace WELVIZO.ViewModels.Tickets
{
    public class TicketsListViewModel : AbstractBaseSearchListViewModel<string, LoadableItemViewModel<Ticket>, LoadableItemViewModel<Ticket>>
    {
        private readonly IRestService    _restService;
        private readonly IAppInfo _appInfo;

        public TicketsListViewModel(IRestService restService, IAppInfo appInfo) : base(restService)
        {
            _restService = restService;
            _appInfo     = appInfo;

            // The new ticket goes in at index 0, so on tablets the FirstOrDefault passed to
            // ItemTapped is that new ticket.
            MessageObservers.AddObservers(new InvokeActionMessageObserver<ItemPublishedMvxMessage<CreateTicketResponse>>(msg =>
            {
                ItemsSource.Insert(0, new LoadableItemViewModel<Ticket>(Ticket.FromDetails (msg.PublishedItem.TicketDetails)));
                if (ItemsSource?.Items?.Any() == true && _appInfo.IsTabletDevice) ItemTapped.Execute(ItemsSource.Items.FirstOrDefault());
            }));

            // Only status and assignee are copied onto the existing Ticket, so the row keeps its
            // object and position; messages for tickets not in the list are ignored.
            MessageObservers.AddObservers(new InvokeActionMessageObserver<ItemChangedMvxMessage<TicketDetails>>(msg =>
            {
                var resultItem = ItemsSource?.Items?.FirstOrDefault(x => x.Item.Id == msg.Item.Id);
                if (resultItem != null)
                {
                    resultItem.Item.TicketStatus   = msg.Item.TicketStatus;
                    resultItem.Item.AssignedToName = msg.Item.AssignedToName;
                    resultItem.Item.AssignedToId   = msg.Item.AssignedToId;
                }
            }));
            // Clearing IsSelected fires TicketOnPropertyChanged while the row is still listed and
            // hooked, so on tablets another ticket may be opened before this one is deleted.
            MessageObservers.AddObservers(new InvokeActionMessageObserver<ItemRemovedMvxMessage<TicketDetails>>(msg =>
            {
                var resultItem = ItemsSource?.Items?.FirstOrDefault(x => x.Item.Id == msg.RemovedItem.Id);
                if (resultItem != null)
                {
                    resultItem.Item.IsSelected = false;
                    DeleteItem(resultItem);
                }
            }));
        }

        public override void OnSearch(string word)
        {
            base.OnSearch(word);

            // Items can be null before anything has loaded, and then there is nothing to notify.
            if (Items == null) return;
            foreach (var ticket in Items)
            {
                // Each ticket raises a subject change so that views bound to it are refreshed
                // after the search.
                ticket.Item.OnSubjectChanged();
            }
        }

        public override async Task Load()
        {
            await base.Load();
            // Runs only after the base load has awaited, so the first row exists when tablets open
            // it.
            if (ItemsSource?.Items?.Any() == true && _appInfo.IsTabletDevice) ItemTapped.Execute(ItemsSource.Items.FirstOrDefault());
        }

        /// <summary>
        /// Has no field of its own, so both the IsListLoaded setter and OnItemsCountChanged raise
        /// its change notification.
        /// </summary>
        public bool ShouldPresentAddTicketHeader => IsListLoaded;

        public override bool IsListLoaded
        {
            get => base.IsListLoaded;
            set
            {
                base.IsListLoaded = value;
                RaisePropertyChanged(() => ShouldPresentAddTicketHeader);
            }
        }

        protected override void OnItemsCountChanged()
        {
            base.OnItemsCountChanged();
            RaisePropertyChanged(() => ShouldPresentAddTicketHeader);
        }

        /// <summary>
        /// The handler is attached when a ticket enters the list and detached when it leaves, so
        /// removed tickets no longer take part in selection; Distinct drops duplicate rows from the
        /// change set.
        /// </summary>
        protected override IObservable<IChangeSet<LoadableItemViewModel<Ticket>>> GetObservableChangeSet() =>
            ItemsSource.Connect()
                       .Distinct()
                       .OnItemAdded(x => x.Item.PropertyChanged += TicketOnPropertyChanged)
                       .OnItemRemoved(x => x.Item.PropertyChanged -= TicketOnPropertyChanged);

        /// <summary>
        /// Keeps at most one ticket selected. Example: A is selected and the user selects B; the
        /// loop sets A to false, which runs this handler again for A, but B is still selected, so
        /// the All check fails and nothing is opened.
        /// </summary>
        private void TicketOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Ticket.IsSelected))
            {
                if (sender is Ticket ticket)
                {
                    if (ticket.IsSelected)
                    {
                        foreach (var on in ItemsSource.Items.Select(x => x.Item).Where(x => x != ticket))
                        {
                            on.IsSelected = false;
                        }
                    }

                    // Runs after the clearing loop, so it fires both when the last selection was
                    // cleared and when nothing else was selected. On tablets the first other ticket
                    // is then opened, which keeps one ticket selected at all times.
                    if (ItemsSource.Items.All(x => !x.Item.IsSelected))
                    {
                        if (ItemsSource?.Items?.Any(x => x.Item != ticket) == true && _appInfo.IsTabletDevice) ItemTapped.Execute(ItemsSource.Items.FirstOrDefault(x => x.Item != ticket));
                    }
                }
            }
        }

        /// <summary>
        /// A new command is built on each access, with this view model passed to the builder.
        /// </summary>
        public override MvxCommand<LoadableItemViewModel<Ticket>> ItemTapped => 
            new TransferToTicketDetailsAsyncCommandBuilder<string>(_restService, _appInfo, this).BuildCommand();

        public MvxCommand AddTicket => new TransferToAddTicketAsyncCommandBuilder(this, _restService).BuildCommand();

        private bool isAddTicketPresented;
        public bool IsAddTicketPresented
        {
            get => isAddTicketPresented;
            set => SetProperty(ref isAddTicketPresented, value);
        }

        protected override async Task<IEnumerable<LoadableItemViewModel<Ticket>>> GetItemsWithSearchFilter(int startIndex, string searchBy = null)
        {
            // Null is treated as empty so that the length check below has a string.
            searchBy = searchBy ?? string.Empty;

            var currentOperator = await GetCurrentOperator(false);

            Response<ApiResponseWithStatus<TicketsResult>> response = null;

            // Terms under three characters, the empty one included, list the operator's tickets
            // and do not search; both calls page from startIndex with a page size of 20.
            if (searchBy.Length >= 3)
                response = await RestService.Execute<ITicketsApi, ApiResponseWithStatus<TicketsResult>>(api => api.Search(searchBy, startIndex, 20));
            else
                response = await RestService.Execute<ITicketsApi, ApiResponseWithStatus<TicketsResult>>(api => api.GetTickets(currentOperator.Id, startIndex, 20));
            
            // A failed response yields an empty page instead of throwing, and each ticket is
            // wrapped in a LoadableItemViewModel.
            return (response.IsSuccess ? response.Results.Payload.Tickets : Enumerable.Empty<Ticket>())
                .Select(x => new LoadableItemViewModel<Ticket>(x));
        }

        public override void Resumed()
        {
            base.Resumed();

            // Messages queued while this screen was in the background are replayed on resume:
            // new tickets, then removals, then changes.
            ServicesLocation.MessageQueue.ResendAndClearMessages<ItemPublishedMvxMessage<CreateTicketResponse>>();
            ServicesLocation.MessageQueue.ResendAndClearMessages<ItemRemovedMvxMessage<TicketDetails>>();
            ServicesLocation.MessageQueue.ResendAndClearMessages<ItemChangedMvxMessage<TicketDetails>>();
        }
    }
}
