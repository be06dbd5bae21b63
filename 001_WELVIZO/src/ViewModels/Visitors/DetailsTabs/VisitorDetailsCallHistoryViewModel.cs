/*
 * Shows one visitor's chat history and calls as a grouped list. Initialize supplies the history
 * parameter and the visitor adapter, and reloads only if the list is empty. GetItems flattens the
 * parameter into chats first, then calls, each newest first. GetObservableChangeSet splits the
 * items into groups by type, each with a header title. Each group's items are bound to a read-only
 * collection, and updates to it are marshalled onto the synchronization context that Load
 * captured.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using WELVIZO.Commands.VisitorDetailsVM;
using WELVIZO.Hints;
using WELVIZO.Model.People;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.ServiceObjects.Visitor;
using WELVIZO.Resources;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Visitors.DetailsTabs
{
    public class VisitorDetailsCallHistoryViewModel : AbstractBaseListViewModel<string, object, GroupedData>
    {
        private readonly IRestService _restService;
        
        private SynchronizationContext _synchronizationContext;
        private VisitorDetailsCallHistory _parameter;
        private PersonAdapter _visitorData;

        public string VisitorId
        {
            get { return _visitorData.Id; }
            set
            {
                // Without an adapter the assignment is dropped, but the change notification is
                // still raised.
                if (_visitorData != null) _visitorData.Id = value;
                RaisePropertyChanged(() => VisitorId);
            }
        }
        
        public VisitorDetailsCallHistoryViewModel(IRestService restService) : base(restService)
        {
            _restService = restService;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // The tab bar is hidden each time this view appears.
            PresentationChange(new ChangeTabBarStateHint {IsVisible = false});
        }

        /// <summary>
        /// A new command is built on every read, so it always uses the adapter that is current at
        /// that moment.
        /// </summary>
        public override MvxCommand<object> ItemTapped => new VisitorDetailsCallHistoryTransferAsyncCommandBuilder(_restService, this, _visitorData).BuildCommand();

        public void FromViewModel(VisitorDetailsCallHistoryViewModel viewModel)
        {
            // Takes over the other instance's adapter and parameter, so both view models then work
            // on the same adapter.
            _visitorData = viewModel._visitorData;
            _parameter = viewModel._parameter;
            VisitorId = viewModel.VisitorId;
        }

        public void Initialize(VisitorDetailsCallHistory parameter, PersonAdapter personAdapter)
        {
            _visitorData = personAdapter;
            _parameter = parameter;
            // Reloads only when Items exists and is empty. A list that is already filled, or one
            // whose Items is still null, is left untouched.
            if (Items != null && !Items.Any())
            {
                ReloadData();
            }
        }

        public override Task Load()
        {
            // The context is stored for GetGroupedData, which observes each group's changes on it
            // so the bound collections update on the loading thread.
            _synchronizationContext = SynchronizationContext.Current;

            return base.Load();
        }
        
        protected override Task<IEnumerable<object>> GetItems(int startIndex)
        {
            List<object> items = new List<object>();

            // With no parameter set, the list is simply empty.
            if (_parameter != null)
            {
                // Chats come before calls, each newest first. For example, chats dated 3 and 5 and
                // a call dated 4 give chat 5, chat 3, call 4.
                items.AddRange(_parameter.ChatHistory.OrderByDescending(x => x.LastMessageDate));
                items.AddRange(_parameter.Calls.OrderByDescending(x => x.CreatedTime));
            }

            return Task.FromResult<IEnumerable<object>>(items);
        }

        protected override IObservable<IChangeSet<GroupedData>> GetObservableChangeSet()
        {
            return ItemsSource
                .Connect()
                .GroupOn(x =>
                {
                    // Tickets and CallItems get their own headers. Every other item falls under
                    // the chat log header.
                    return x is Ticket
                               ? UserInterface.VisitorCallHistory_TicketsHeaderTItle
                               : x is CallItem
                                   ? UserInterface.VisitorCallHistory_CallItem
                                   : UserInterface.VisitorCallHistory_ChatLogHeaderTitle;
                })
                .Transform(GetGroupedData);
        }

        private GroupedData GetGroupedData(IGroup<object, string> group)
        {
            GroupedData data = new GroupedData();
            
            // The subscription is kept in DisposableItems. This keeps the bound collection
            // updating until those items are disposed.
            IDisposable innerSubscription = group
                .List
                .Connect()
                .ObserveOn(_synchronizationContext)
                .Bind(out ReadOnlyObservableCollection<object> collection)
                .Subscribe();
            
            DisposableItems.Add(innerSubscription); 
                                               
            // The group key is the header text chosen in GetObservableChangeSet.
            data.Key = group.GroupKey.ToString();
            data.Items = collection;
            return data;
        }
    }
}
