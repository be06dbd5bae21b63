/*
 * Shows the parent filters view model's filters as a searchable, selectable list and writes the
 * chosen one back to the parent. GetItems hands over the parent's whole Filters collection.
 * GetObservableChangeSet filters that collection by a predicate pushed through a subject, sorts it
 * by Id and wraps each filter in a SelectableItem flagged when it is the parent's current filter.
 * Changing SearchQuery pushes a new predicate, which both filters and sorts the list again. Only
 * the two-argument constructor sets the parent that these steps read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using WELVIZO.Commands;
using WELVIZO.Model;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Tabs.Filter;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using WELVIZO.Model.ServiceObjects.Tickets;

namespace WELVIZO.ViewModels.Tickets.Filter
{
    public class PickFilterViewModel : AbstractBaseListViewModel<
        string, 
        WELVIZO.Model.ServiceObjects.Tickets.Filter,
        SelectableItem<WELVIZO.Model.ServiceObjects.Tickets.Filter>>
    {
        private readonly IFiltersViewModel _parentFiltersViewModel;

        public PickFilterViewModel(IRestService restService) : base(restService)
        {
        }

        public PickFilterViewModel(IFiltersViewModel parentFiltersViewModel, IRestService restService) : base(restService)
        {
            _parentFiltersViewModel = parentFiltersViewModel;
        }

        /// <summary>
        /// Sets the parent's SelectedFilter to the wrapped filter, then closes this screen.
        /// </summary>
        public MvxCommand<SelectableItem<WELVIZO.Model.ServiceObjects.Tickets.Filter>> PickFilterCommand
        {
            get => new MvxExceptionGuardedCommand<SelectableItem<WELVIZO.Model.ServiceObjects.Tickets.Filter>>(
                    pickedFilter =>
                {
                    _parentFiltersViewModel.SelectedFilter = pickedFilter.Item;
                    Close();
                });
        }

        /// <summary>
        /// startIndex is ignored: the whole collection comes back at once as an already completed
        /// task.
        /// </summary>
        protected override Task<IEnumerable<WELVIZO.Model.ServiceObjects.Tickets.Filter>> GetItems(int startIndex)
        {
            return Task.FromResult(_parentFiltersViewModel.Filters);
        }

        #region Search Query

        private string _searchQuery;
        /// <summary>
        /// Carries the current search predicate to the Filter and Sort stages; a Subject keeps no
        /// value for later subscribers.
        /// </summary>
        private readonly Subject<Func<WELVIZO.Model.ServiceObjects.Tickets.Filter, bool>> _searchFilterPredicateSubject =
            new Subject<Func<WELVIZO.Model.ServiceObjects.Tickets.Filter, bool>>();

        public string SearchQuery
        {
            get => _searchQuery;
            set
            {
                // A new predicate is pushed only when the text actually changes, so setting the
                // same text again causes no extra filtering.
                if (_searchQuery != value)
                {
                    _searchQuery = value;
                    OnSearchQueryChanged();
                }
            }
        }

        private void OnSearchQueryChanged()
        {
            // The predicate reads SearchQuery each time it runs and matches without regard to case
            // after trimming the query; for example, " Open " matches "My open tickets". A null or
            // empty query matches every filter.
            _searchFilterPredicateSubject.OnNext(x =>
                string.IsNullOrEmpty(SearchQuery) || 
                x.Name.ToLower().Contains(SearchQuery.Trim().ToLower()));
        }

        #endregion

        protected override void BuildAndSetObservable()
        {
            base.BuildAndSetObservable();

            // Pushes an initial predicate after the base setup, because DynamicData's Filter with
            // an observable predicate holds items back until the first predicate arrives.
            OnSearchQueryChanged();
        }

        protected override IObservable<IChangeSet<SelectableItem<WELVIZO.Model.ServiceObjects.Tickets.Filter>>> GetObservableChangeSet()
        {
            // Sort compares Ids ordinally and sorts again on every new predicate. IsSelected is
            // decided once, when each item is transformed, by comparing its Id with the Id of the
            // parent's SelectedFilter.
            return 
                ItemsSource
                    .Connect()
                    .Filter(_searchFilterPredicateSubject)
                    .Sort(Comparer<WELVIZO.Model.ServiceObjects.Tickets.Filter>
                        .Create((x, y) => 
                            string.Compare(x.Id, y.Id, StringComparison.Ordinal)),
                        resort: _searchFilterPredicateSubject.Select(x => new Unit()))
                    .Transform(x => new SelectableItem<WELVIZO.Model.ServiceObjects.Tickets.Filter>(x)
                    {
                        IsSelected = x.Id.Equals(_parentFiltersViewModel.SelectedFilter.Id)
                    });
        }
    }
}
