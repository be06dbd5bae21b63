/*
 * Shows the operator's departments as a searchable, sorted list and also exposes them as ticket
 * filters. GetItems fetches the departments over REST and, if required, keeps only the operator's
 * own. GetObservableChangeSet then watches each item, filters it through predicates pushed by the
 * search query, sorts by name and wraps it for display. Selecting a department turns it into
 * SelectedFilter. On tablets the first item, and any later filter change, is opened through
 * ItemSelected, and the list counts as loaded only once a ChatLoadedMvxMessage has arrived.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Subjects;
using System.Runtime.CompilerServices;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Kernel;
using WELVIZO.Commands;
using WELVIZO.Hints;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Messenging.Observers;
using WELVIZO.Model;
using WELVIZO.Model.Extensions;
using WELVIZO.RestApi.Model.Department;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.PlatformSpecific;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Tabs.Filter;
using MvvmCross;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Tabs
{
    public class AgentsTabViewModel : AbstractBaseListViewModel<string, Department, LoadableItemViewModel<Department>>, IFiltersViewModel
    {
        private readonly IRestService _restService;
        private readonly IAppInfo _appInfo;
        
        /// <summary>
        /// Feeds both the Filter and the re-sort trigger in GetObservableChangeSet, so one search
        /// change refilters and re-sorts. A Subject keeps no last value, so a subscriber sees only
        /// predicates pushed after it subscribes.
        /// </summary>
        private readonly Subject<Func<Department, bool>> _searchFilterPredicateSubject = new Subject<Func<Department, bool>>();
        private bool _isChatLoaded;
        private int _itemsCount;
        private string _searchQuery;
        private Model.ServiceObjects.Tickets.Filter _selectedFilter;
     

        
        public AgentsTabViewModel(IRestService restService, IAppInfo appInfo) : base(restService)
        {
            _restService = restService;
            _appInfo = appInfo;
            // Phones count chat as loaded at once. Tablets wait for ChatLoadedMvxMessage, which
            // keeps IsListLoaded false until then.
            IsChatLoaded = !_appInfo.IsTabletDevice;
            
            MessageObservers.AddObservers(new InvokeActionMessageObserver<ChatLoadedMvxMessage>(msg =>
            {
                IsChatLoaded = true;
            }));
        }

        public bool IsChatLoaded
        {
            get { return _isChatLoaded; }
            set
            {
                // IsListLoaded depends on this flag, so it is re-raised, but only when the value
                // really changes.
                if (SetProperty(ref _isChatLoaded, value))
                {
                    RaisePropertyChanged(() => IsListLoaded);
                }
            }
        }

        public override bool IsListLoaded
        {
            get { return base.IsListLoaded && IsChatLoaded; }
            set { base.IsListLoaded = value; }
        }

        protected override int ItemsCount => _itemsCount;

        public override bool HasAnyItems => ItemsCount > 0;

        /// <summary>
        /// Each read builds a new command from the builder.
        /// </summary>
        public MvxCommand<LoadableItemViewModel<Department>> ItemSelected => new TransferToAgentAsyncCommandBuilder(_restService, this).BuildCommand();

        public MvxCommand<string> SearchCommand
            => new MvxExceptionGuardedCommand<string>(text =>
            {
                SearchQuery = text;
            });

        public string SearchQuery
        {
            get
            {
                return _searchQuery;
            }
            set
            {
                if (SetProperty(ref _searchQuery, value))
                    OnSearchQueryChanged();
            }
        }
        
        private void OnSearchQueryChanged()
        {
            // A null or empty query keeps every department. Otherwise the check is a
            // case-insensitive substring match on the trimmed query: " Sales " matches "Inside
            // sales". The name itself is not trimmed.
            _searchFilterPredicateSubject.OnNext(x => string.IsNullOrEmpty(SearchQuery) || x.Name.ToLower().Contains(SearchQuery.Trim().ToLower()));
            // Tells each department its title and subtitle changed, so bound views redraw them for
            // the new query.
            if (ItemsSource?.Items != null)
            {
                foreach (var department in ItemsSource.Items)
                {
                    department.OnTitleSubtitleChanged();
                }
            }
        }

        protected override void BuildAndSetObservable()
        {
            base.BuildAndSetObservable();
            // Pushes the current query's predicate after the base call. Since the subject does not
            // replay, a pipeline subscribed during that call receives a predicate only when it is
            // pushed afterwards.
            OnSearchQueryChanged();
        }

        protected override async Task<IEnumerable<Department>> GetItems(int startIndex)
        {
            var response = await RestService.Execute((IOperatorsApi api) => api.GetDepartments(default(CancellationToken)));
            // Read once per fetch, but the Where below is lazy and is evaluated only when the
            // result is enumerated.
            var shouldViewOperatorsInMy = CurrentOperator.ShouldViewAgentsInMyDepartmentOnly();

            return response.IsSuccess ?
                response.Results.Payload.Where(x =>
                    {
                        if (shouldViewOperatorsInMy)
                        {
                            // Keeps a department only if its id is among the operator's department
                            // ids: with operator departments {3, 7} and payload ids 3, 5 and 7,
                            // only 3 and 7 remain.
                            return CurrentOperator.Departments.Select(y => y.Id).Contains(x.DepartmentId);
                        }

                        return true;
                    })
                    .Select(x => new Department
                    {
                        Name = x.DepartmentName,
                        Id = x.DepartmentId,
                        Description = x.DepartmentDescription,
                        Email = x.DepartmentEmail
                    })
                : Enumerable.Empty<Department>();
        }
        
        public override async Task Load()
        {
            await base.Load();
            // On tablets the first visible item, after filtering and sorting, is opened straight
            // after loading.
            if (Items?.Any() == true && _appInfo.IsTabletDevice)
            {
                ItemSelected.Execute(Items.First());
            }
        }

        protected override IObservable<IChangeSet<LoadableItemViewModel<Department>>> GetObservableChangeSet()
        {
            return ItemsSource.Connect()
                .OnItemAdded(x =>
                {
                    // The handlers are attached before filtering, so departments hidden by the
                    // search are still watched for selection.
                    x.PropertyChanged += DepartmentOnPropertyChanged;
                })
                .OnItemRemoved(x =>
                {
                    x.PropertyChanged -= DepartmentOnPropertyChanged;
                })
                .Filter(_searchFilterPredicateSubject, ListFilterPolicy.ClearAndReplace)
                .Sort(Comparer<Department>.Create((x, y) => string.Compare(x.Name, y.Name, StringComparison.Ordinal))
                   ,SortOptions.None
                   ,_searchFilterPredicateSubject.Select(x => Unit.Default))
                .Transform(x => new LoadableItemViewModel<Department>(x));
        }

        private void DepartmentOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a department becoming selected sets SelectedFilter; deselecting it leaves the
            // current filter as it is.
            if (e.PropertyName == nameof(Department.IsSelected))
            {
                if (sender is Department department && department.IsSelected)
                {
                    SelectedFilter = new Model.ServiceObjects.Tickets.Filter
                    {
                        Id = department.Id,
                        IsSelected = true,
                        Name = department.Name
                    };
                }
            }
        }

        #region IFiltersViewModel implementation

        /// <summary>
        /// Rebuilt on every read from all items, including those hidden by the search. None of them
        /// is marked as the application default.
        /// </summary>
        public IEnumerable<Model.ServiceObjects.Tickets.Filter> Filters =>
            ItemsSource.Items.Select(x => new Model.ServiceObjects.Tickets.Filter()
            {
                Id = x.Id,
                Name = x.Name,
                IsApplicationDefaultFilter = false,
                IsSelected = x.IsSelected
            });

        public Model.ServiceObjects.Tickets.Filter SelectedFilter
        {
            get => _selectedFilter;
            set
            {
                var oldValue = _selectedFilter;
                if (!Equals(_selectedFilter, value))
                {
                    _selectedFilter = value;
                    RaisePropertyChanged(nameof(SelectedFilter));
                    // On tablets the department opens only when one filter replaces another, not
                    // on the first assignment from null.
                    if (oldValue != null && _selectedFilter != null && _appInfo.IsTabletDevice)
                    {
                        // Looks the department up by Id among the filtered and sorted Items.
                        ItemSelected.Execute(Items.FirstOrDefault(x => x.Item.Id == _selectedFilter.Id));
                    }
                }
            }
        }

        #endregion
    }
}
