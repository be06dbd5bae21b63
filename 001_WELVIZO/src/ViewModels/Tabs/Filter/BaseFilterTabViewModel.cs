/*
 * Gives a tab one list view model for each saved filter, and keeps the selected filter, its index
 * and the matching list view model in step. Initialize reads the filters from storage under the
 * subclass's FilterCacheKey, or uses an empty list if nothing comes back. It builds a list view
 * model for each filter, then fills Filters, which selects the first entry. SelectedFilterIndex is
 * worked out from Filters, and SelectedViewModel picks the FilterLists entry at that index, so
 * both collections must keep the same order. When the selection changes, the IsSelected flags are
 * moved and OnSelectedFilterChanged is called, which subclasses extend.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Commands;
using WELVIZO.Configuration.Constants;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Services.Storage;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Tickets;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace WELVIZO.ViewModels.Tabs.Filter
{
    public abstract class BaseFilterTabViewModel<TFilterListViewModel, TFilteredListItem> : 
        BaseApplicationMvxViewModel<string>,
        IFiltersViewModel
        where TFilterListViewModel : class, IFilteredListViewModel
    {
        private Model.ServiceObjects.Tickets.Filter selectedFilter;
        private ObservableCollection<Model.ServiceObjects.Tickets.Filter> _filters;

        protected abstract string FilterCacheKey { get; }
        public abstract MvxCommand PickFilterCommand { get; }

        /// <summary>
        /// Indexer for the ListView.
        /// </summary>
        public int SelectedFilterIndex
        {
            // Returns -1 when nothing is selected, or when the selected filter is not in Filters.
            get => SelectedFilter != null ? Filters.IndexOf(SelectedFilter) : -1;
            set
            {
                // A -1 coming from the view is ignored, so clearing the list's selection never
                // clears SelectedFilter.
                if (value == -1)
                {
                    return;
                }

                // When Filters is null or empty, no selection is made, but the index notification
                // below is still raised.
                if (Filters?.Any() ?? false)
                {
                    SelectedFilter = Filters[value];
                }

                RaisePropertyChanged(() => SelectedFilterIndex);
            }
        }

        public Model.ServiceObjects.Tickets.Filter SelectedFilter
        {
            get => selectedFilter;
            set
            {
                // The old filter is captured before SetProperty overwrites the field, so its
                // IsSelected flag can be cleared afterwards.
                var oldFilter = selectedFilter;
                if (SetProperty(ref selectedFilter, value, nameof(SelectedFilter)))
                {
                    RaisePropertyChanged(() => SelectedFilterIndex);
                    if (selectedFilter != null)
                    {
                        selectedFilter.IsSelected = true;
                    }

                    // The hook runs only when a previous filter existed. The first selection, made
                    // from null when Initialize sets Filters, does not call
                    // OnSelectedFilterChanged.
                    if (oldFilter != null)
                    {
                        oldFilter.IsSelected = false;
                        OnSelectedFilterChanged();
                    }
                }
            }
        }

        protected virtual void OnSelectedFilterChanged()
        {
            RaisePropertyChanged(() => SelectedViewModel);
        }

        /// <summary>
        /// Holds the data for the ListView.
        /// </summary>
        public ObservableCollection<Model.ServiceObjects.Tickets.Filter> Filters
        {
            get => _filters;
            set
            {
                if (SetProperty(ref _filters, value, nameof(Filters)))
                {
                    // Assigning a non-empty collection always selects its first item. FiltersCount
                    // is announced only in this branch, so assigning an empty collection raises no
                    // count change.
                    if (value != null && value.Any())
                    {
                        SelectedFilter = value.First();
                        RaisePropertyChanged(() => FiltersCount);
                    }
                }
            }
        }

        public IList<TFilterListViewModel> FilterLists { get; private set; }

        public int FiltersCount => Filters?.Count ?? 0;

        public MvxCommand<Model.ServiceObjects.Tickets.Filter> FilterSelected
        {
            get
            {
                return new MvxExceptionGuardedCommand<Model.ServiceObjects.Tickets.Filter>(newFilter => { SelectedFilter = newFilter; });
            }
        }

        /// <summary>
        /// Explicit interface member that exposes the same collection as a plain sequence.
        /// </summary>
        IEnumerable<Model.ServiceObjects.Tickets.Filter> IFiltersViewModel.Filters => Filters;

        protected BaseFilterTabViewModel()
        {
        }

        public override async Task Initialize()
        {
            await base.Initialize();
            // A null result from storage becomes an empty list, so the steps below never see null.
            var filters = await Mvx.Resolve<IStorageService>().SafeGet<List<Model.ServiceObjects.Tickets.Filter>>(FilterCacheKey) ??
                          new List<Model.ServiceObjects.Tickets.Filter>();
            // FilterLists is filled before Filters, so the notifications raised by the Filters
            // setter already find a matching list view model at each index.
            FilterLists = filters.Select(x =>
            {
                var vm = Mvx.Resolve<TFilterListViewModel>();
                vm.Filter = x;
                return vm;
            }).ToList();
            Filters = new ObservableCollection<Model.ServiceObjects.Tickets.Filter>(filters);
            // With filters present, the first one is already selected, so assigning index 0
            // changes nothing. With none, only the index notification is raised.
            SelectedFilterIndex = 0;
        }

        public TFilterListViewModel SelectedViewModel
        {
            get
            {
                // Returns null before Initialize has built FilterLists, or when the index is -1.
                if (SelectedFilterIndex >= 0 && FilterLists?.Count > SelectedFilterIndex)
                {
                    return FilterLists[SelectedFilterIndex];
                }

                return null;
            }
        }
    }
}
