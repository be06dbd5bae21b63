/*
 * Lists a department's agents from the navigation data, leaving out the signed-in operator. The
 * list is narrowed by a search predicate sent through a Subject into the DynamicData Filter built
 * in GetObservableChangeSet. Tapping an agent opens an operator chat. On tablets the tapped agent
 * is marked selected and AgentOnPropertyChanged clears the other agents, so at most one stays
 * highlighted. On tablets, queued AgentSelectedMessage items are replayed on Load and Resumed and
 * dropped on Paused, and the constructor's observer turns each replayed message into a tap.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using WELVIZO.Commands;
using WELVIZO.Commands.AgentProfile;
using WELVIZO.Messenging.Messages.Notifications;
using WELVIZO.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.PlatformSpecific;
using WELVIZO.RestApi.Model.Navigation;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Chat;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Operators
{
    public class AgentsForDepartmentViewModel : AbstractBaseListViewModel<DepartmentDetailsNavigationData, Agent, Agent>
    {
        private readonly IRestService _restService;
        private readonly IAppInfo _appInfo;
        private SynchronizationContext _synchronizationContext;
        private string _searchQuery;
        /// <summary>
        /// Each value replaces the filter predicate applied in GetObservableChangeSet.
        /// </summary>
        private readonly Subject<Func<Agent, bool>> _searchFilterPredicateSubject = new Subject<Func<Agent, bool>>();
        public override bool ShouldPresentFirstLoadingView => false;

        public AgentsForDepartmentViewModel(IRestService restService, IAppInfo appInfo) : base(restService)
        {
            _restService = restService;
            _appInfo = appInfo;
            // Turns an AgentSelectedMessage into a tap on the agent with the same Id. An unknown
            // Id, or an agent that is already selected, does nothing, so the chat is not reopened.
            MessageObservers.AddObservers(new InvokeActionMessageObserver<AgentSelectedMessage>(msg =>
            {
                var agentToTap = ItemsSource?.Items?.FirstOrDefault(x => x.Id == msg.AgentId);
                if (agentToTap != null && !agentToTap.IsSelected)
                {
                    ItemTapped.Execute(agentToTap);
                }
            }));
        }

        public IEnumerable<Agent> Agents { get; private set; }
        
        public string DepartmentName { get; private set; }
        
        public override void Prepare(DepartmentDetailsNavigationData parameter)
        {
            base.Prepare(parameter);
            // The list is seeded directly from the navigation data; GetItems reads the same agents
            // on every load.
            Agents = parameter.Agents;
            this.ItemsSource.AddRange(parameter.Agents);
            DepartmentName = parameter.Department.Name;
        }

        public override async Task Load()
        {
            _synchronizationContext = SynchronizationContext.Current;
            await base.Load();
            CurrentOperator = await GetCurrentOperator(true);
            // A queued selection takes priority. Only when nothing is queued does a tablet tap the
            // first agent, and a phone does neither.
            if (ServicesLocation.MessageQueue.HasAnyMessages<AgentSelectedMessage>() && _appInfo.IsTabletDevice)
            {
                ServicesLocation.MessageQueue.ResendAndClearMessages<AgentSelectedMessage>();
            }
            else if (ItemsSource?.Items?.Any() == true && _appInfo.IsTabletDevice)
            {
                ItemTapped.Execute(ItemsSource.Items.FirstOrDefault());
            }
        }

        public override void Resumed()
        {
            base.Resumed();
            // Paused empties this queue, so what is replayed here was queued after the pause.
            if (ServicesLocation.MessageQueue.HasAnyMessages<AgentSelectedMessage>() && _appInfo.IsTabletDevice)
            {
                ServicesLocation.MessageQueue.ResendAndClearMessages<AgentSelectedMessage>();
            }
        }

        public override void Paused()
        {
            base.Paused();
            if (_appInfo.IsTabletDevice)
            {
                ServicesLocation.MessageQueue.ClearMessages<AgentSelectedMessage>();
            }
        }

        public string SearchQuery
        {
            get { return _searchQuery; }
            set
            {
                if (SetProperty(ref _searchQuery, value))
                {
                    OnSearchQueryChanged();
                }
            }
        }

        private void OnSearchQueryChanged()
        {
            // The query is trimmed and both sides are lowercased, so " Ann " matches "Joanna
            // Smith". A null or empty query lets every agent through.
            _searchFilterPredicateSubject.OnNext(x => string.IsNullOrEmpty(SearchQuery) || x.Fullname.ToLower().Contains(SearchQuery.Trim().ToLower()));
            // OnNameChanged is called on every agent in the source, including agents the new
            // filter hides.
            if (ItemsSource?.Items != null)
            {
                foreach (var agent in ItemsSource.Items)
                {
                    agent.OnNameChanged();
                }
            }
        }

        protected override Task<IEnumerable<Agent>> GetItems(int startIndex)
        {
            // Drops the agent whose Id equals the current operator's. With no current operator the
            // Id is compared to an empty string, and a null Agents yields an empty list.
            return Task.FromResult(Agents?.Where(x => !x.Id.Equals(CurrentOperator?.Id ?? string.Empty))?.ToList() ?? Enumerable.Empty<Agent>());
        }

        protected override void BuildAndSetObservable()
        {
            base.BuildAndSetObservable();
            // Sent only after the base has built the pipeline, because a Subject does not replay a
            // predicate sent before Filter subscribed.
            OnSearchQueryChanged();
        }

        protected override IObservable<IChangeSet<Agent>> GetObservableChangeSet()
        {
            return ItemsSource.Connect()
                .Filter(_searchFilterPredicateSubject)
                .OnItemAdded(x =>
                {
                    // Handlers are attached after Filter, so an agent hidden by the search loses
                    // its handler until it matches again. A hidden agent becoming selected
                    // therefore does not clear the others.
                    x.PropertyChanged += AgentOnPropertyChanged;
                })
                .OnItemRemoved(x =>
                {
                    x.PropertyChanged -= AgentOnPropertyChanged;
                });
        }

        private void AgentOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Agent.IsSelected))
            {
                if (sender is Model.ServiceObjects.People.Agent agent && agent.IsSelected)
                {
                    // Clearing another agent re-enters this handler, but that agent's IsSelected
                    // is then false, so nothing further runs.
                    foreach (var otherAgent in ItemsSource.Items.Where(x => x != agent))
                    {
                        otherAgent.IsSelected = false;
                    }
                }
            }
        }

        public MvxCommand<Agent> AgentLogout => new AgentLogoutCommandBuilder(_restService).BuildCommand();

        public override MvxCommand<Agent> ItemTapped => new MvxExceptionGuardedCommand<Agent>(agent =>
        {
            // On a tablet, setting IsSelected fires AgentOnPropertyChanged, which deselects the
            // rest before the chat opens. Phones navigate without marking a selection.
            if (_appInfo.IsTabletDevice)
            {
                agent.IsSelected = true;
            }

            ShowViewModel<OperatorChatViewModel, OperatorChatNavigationData>(new OperatorChatNavigationData
            {
                TargetOperator = agent,
                HasLaunchedFromPush = false
            });
        });
        
        /// <summary>
        /// Goes through SearchQuery, whose SetProperty returns false for an unchanged value, so
        /// repeating the same query does not rebuild the filter.
        /// </summary>
        public MvxCommand<string> SearchCommand => new MvxExceptionGuardedCommand<string>(searchQuery => { SearchQuery = searchQuery; });
    }
}
