/*
 * Lists agents grouped by department. SetDepartment replaces the contents of ItemsSource with the
 * given agents, dropping the current operator when ShouldRemoveOperator is true.
 * GetObservableChangeSet groups the source by Department and turns each group into GroupedData
 * whose Items collection is bound on the synchronization context captured in Load. The
 * subscription for each group goes into DisposableItems. Subclasses supply ItemTapped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using WELVIZO.Commands;
using WELVIZO.Commands.AgentProfile;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Services.Rest;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Base.Operators
{
    public abstract class BaseOperatorListViewModel : AbstractBaseListViewModel<string, Agent, GroupedData>
    {
        private readonly IRestService _restService;
        /// <summary>
        /// Captured at the start of Load; group collections are updated on this context, so Load
        /// must run before groups are produced.
        /// </summary>
        private SynchronizationContext _synchronizationContext;

        protected BaseOperatorListViewModel(IRestService restService) : base(restService)
        {
            _restService = restService;
        }

        public override bool ShouldPresentFirstLoadingView => false;

        public IEnumerable<Agent> Agents { get; private set; }

        public void SetDepartment(IEnumerable<Agent> departmentResponse)
        {
            // Null leaves both Agents and the current list untouched; an empty sequence clears the
            // list.
            if (departmentResponse == null)
            {
                return;
            }
            
            Agents = departmentResponse;

            ItemsSource.Clear();

            if (Agents == null)
            {
                return;
            }

            var sourceData = Agents;
            if (ShouldRemoveOperator)
            {
                // If CurrentOperator is null, agents are compared with an empty string, so only an
                // agent whose Id is "" is dropped. The lazy Where runs during AddRange.
                sourceData = sourceData.Where(x => !x.Id.Equals(CurrentOperator?.Id ?? string.Empty));
            }

            ItemsSource.AddRange(sourceData);
        }

        public virtual bool ShouldRemoveOperator => true;

        public override async Task Load()
        {
            // Read before the first await, while still on the caller's context.
            _synchronizationContext = SynchronizationContext.Current;

            await base.Load();
            
            // CurrentOperator is replaced only after the base load has finished.
            CurrentOperator = await GetCurrentOperator(true);
        }

        protected override Task<IEnumerable<Agent>> GetItems(int startIndex)
        {
            // Returns every agent except the current operator, whatever the startIndex; it applies
            // this filter regardless of ShouldRemoveOperator, and null Agents yields an empty
            // sequence.
            var items = Agents?.Where(x => !x.Id.Equals(CurrentOperator?.Id ?? string.Empty)).ToList();
            return Task.FromResult(items ?? Enumerable.Empty<Agent>());
        }

        protected override IObservable<DynamicData.IChangeSet<GroupedData>> GetObservableChangeSet()
        {
            return ItemsSource
               .Connect()
               .GroupOn(x => x.Department)
               .Transform(GetGroupedData);
        }

        private GroupedData GetGroupedData(IGroup<Agent, Model.ServiceObjects.DepartamentRelated.Department> group)
        {
            GroupedData data = new GroupedData();
            // Each department group gets its own bound collection and subscription; the
            // subscription is added to DisposableItems to be disposed with the others.
            var subscription = group.List
                 .Connect()
                 .ObserveOn(_synchronizationContext)
                 .Bind(out var collectionSource)
                 .Subscribe();
            DisposableItems.Add(subscription);

            // The group's title is the Department's ToString value.
            data.Key = group.GroupKey.ToString();
            data.Items = collectionSource;

            return data;
        }

        /// <summary>
        /// Builds a new logout command on every read.
        /// </summary>
        public MvxCommand<Agent> AgentLogout => new AgentLogoutCommandBuilder(_restService).BuildCommand();

        public abstract override MvxCommand<Agent> ItemTapped { get; }
    }
}
