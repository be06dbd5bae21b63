/*
 * Search-filtered list view model: OnSearch raises FilterByWord, and while the view model is
 * resumed an Rx pipeline turns those events into debounced, cancellable fetches whose results
 * replace the list. Subclasses implement GetItemsWithSearchFilter, and the base list's initial
 * load, refresh and paging also go through it. Resumed builds the subscriptions and Paused
 * disposes them, so searches update the list only between those two calls.
 */
using System;
using WELVIZO.PlatformSpecific;
using WELVIZO.Services;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Services.Rest;

namespace WELVIZO.ViewModels.Base
{
    public abstract class
        AbstractBaseSearchListViewModel<TInitParams, TApiDataModel, TDataModel> :
        AbstractBaseListViewModel<TInitParams, TApiDataModel, TDataModel>, ISearchable where TInitParams : class
    {
        /// <summary>
        /// Holds the subscriptions made in Resumed; Paused disposes and empties it, so the next
        /// Resumed starts with none.
        /// </summary>
        private readonly IList<IDisposable> _searchObservables = new List<IDisposable>();

        protected abstract Task<IEnumerable<TApiDataModel>> GetItemsWithSearchFilter(int startIndex,
            string searchBy = null);

        public event Action<string> FilterByWord;

        protected AbstractBaseSearchListViewModel(IRestService restService) : base(restService)
        {
        }

        private string recentSearchWord = string.Empty;
        private int recentSearchResultCount;
        private bool isSearching;
        /// <summary>
        /// Word of the last search that finished without cancellation; LoadMoreItems pages with it
        /// rather than RecentSearchWord, so extra pages match the rows already shown even while a
        /// newer word waits in the throttle.
        /// </summary>
        private string lastSearchedWord = string.Empty;

        public string RecentSearchWord
        {
            get => recentSearchWord;
            set => SetProperty(ref recentSearchWord, value);
        }

        public bool IsSearching
        {
            get => isSearching;
            set => SetProperty(ref isSearching, value);
        }

        public int RecentSearchResultCount
        {
            get => recentSearchResultCount;
            set
            {
                SetProperty(ref recentSearchResultCount, value);
                RaisePropertyChanged(() => RecentSearchResultCount);
            }
        }

        public virtual void OnSearch(string word)
        {
            // An unchanged word raises no event, so repeating the same text starts no search.
            if (RecentSearchWord != word)
            {
                RecentSearchWord = word;
                FilterByWord?.Invoke(word);
            }
        }
        
        protected override Task<IEnumerable<TApiDataModel>> GetItems(int startIndex) =>
            GetItemsWithSearchFilter(startIndex, RecentSearchWord);

        public override void Resumed()
        {
            base.Resumed();
            // Null or empty passes, so clearing the search still fetches; other words need
            // MinimalSearchCharacters, so with the default 3 "ab" is dropped and "abc" passes. A
            // word is emitted only after ThrottleMs of quiet, and one equal to the previous
            // emitted word is skipped.
            var observable = Observable
                .FromEvent<string>
                (ev => FilterByWord += ev, ev => FilterByWord -= ev)
                .Where(x => string.IsNullOrEmpty(x) || x.Length >= MinimalSearchCharacters)
                .Throttle(TimeSpan.FromMilliseconds(ThrottleMs))
                .DistinctUntilChanged();

            // Switch keeps only the newest search: a new word unsubscribes the running FromAsync,
            // cancelling its token, and its result is ignored. Results are handled on the
            // synchronization context captured when Resumed runs.
            _searchObservables.Add(observable.Select
            (x => Observable.FromAsync(token => InvokeSearch(x, token))).Switch().ObserveOn(SynchronizationContext.Current)
                .Subscribe(items =>
                {
                    EditDiff(items);
                    RecentSearchResultCount = items.Count();
                    IsDataFetchInProgress = false;
                    IsListLoaded = true;
                }));

            // A separate subscription sets IsSearching to true for any non-empty word that got
            // past the filter and throttle.
            _searchObservables.Add(observable.ObserveOn(SynchronizationContext.Current).Subscribe(searchWord =>
                IsSearching = !string.IsNullOrEmpty(searchWord)));
        }

        public virtual int ThrottleMs => 150;

        public virtual int MinimalSearchCharacters => 3;

        protected virtual void EditDiff(IEnumerable<TApiDataModel> items) => ItemsSource.Edit(list =>
        {
            list.Clear();
            list.AddRange(items);
        });
        /// <summary>
        /// The token is checked before and after the fetch, so a superseded search neither flags
        /// loading nor records its word. If a search that was not cancelled fails, it sets the
        /// failure state and reports non-API exceptions to ExceptionGuard. It then returns an empty
        /// set, which the subscriber shows as an empty list with count 0.
        /// </summary>
        private async Task<IEnumerable<TApiDataModel>> InvokeSearch(string x, CancellationToken token)
        {
            try
            {
                if (token.IsCancellationRequested)
                {
                    return Enumerable.Empty<TApiDataModel>();
                }

                IsListLoaded = false;
                IsDataFetchInProgress = true;
                var items = await GetItemsWithSearchFilter(0, x);
                if (token.IsCancellationRequested)
                {
                    return Enumerable.Empty<TApiDataModel>();
                }

                lastSearchedWord = x;
                return items;
            }
            catch (Exception exception)
            {
                if (token.IsCancellationRequested)
                {
                    return Enumerable.Empty<TApiDataModel>();
                }
                
                ListloadingFailureReason = exception.BuildListLoadFailureReason();
                HasListLoadFailed = true;
                IsListLoaded = true;
                if (!exception.IsApiRelatedException())
                {
                    ServicesLocation.ExceptionGuard.OnException(exception);
                }

                return Enumerable.Empty<TApiDataModel>();
            }
        }

        public override void Paused()
        {
            base.Paused();
            foreach (var observerable in _searchObservables)
            {
                observerable.Dispose();
            }

            _searchObservables.Clear();
        }

        protected override Task<IEnumerable<TApiDataModel>> GetItemsForRefresh() =>
            GetItemsWithSearchFilter(0, RecentSearchWord);
        public override async Task<IEnumerable<TApiDataModel>> LoadMoreItems() =>
            await GetItemsWithSearchFilter(ItemsCount, lastSearchedWord).ConfigureAwait(false);
    }
}
