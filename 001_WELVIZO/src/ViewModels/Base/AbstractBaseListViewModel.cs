/*
 * Runs a paged list screen. Load builds the bound Items pipeline once and fills ItemsSource with
 * page 0. LoadMoreCommand appends the page that starts at the current count, and RefreshCommand
 * replaces the contents through ReloadData. Every fetch goes through FetchItems, which sets the
 * busy and loaded flags and turns an exception into an empty page plus a failure reason instead of
 * rethrowing it. Changes to the item count and to the flags raise the derived view-state
 * properties, so the empty view and the first-loading view switch without any help from a
 * subclass.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using WELVIZO.Commands;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Visitor;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using DynamicData;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Base
{
    /// <summary>
    /// A list screen: the first page is fetched when the screen loads, further pages on
    /// LoadMoreCommand, and the whole list again on refresh. Fetched items go into ItemsSource;
    /// Items is what the view shows, built by GetObservableChangeSet. A failed fetch leaves the
    /// reason in ListloadingFailureReason.
    /// </summary>
    public abstract class AbstractBaseListViewModel<TInitParams, TApiDataModel, TDataModel> : BaseApplicationMvxViewModel<TInitParams>, IDataLoadingViewModel
        where TInitParams : class
    {
        protected int pageSize = 20;

        private ReadOnlyObservableCollection<TDataModel> _items;
        private bool _isListLoaded;
        private bool _isDataFetchInProgress;
        private bool _isRefreshingInProgress;
        private bool _hasListLoadFailed;
        private ListLoadFailureReason _listloadingFailureReason;

        protected AbstractBaseListViewModel(IRestService restService)
        {
            RestService = restService;
            // Every add, remove or clear that changes the count raises HasAnyItems and both
            // view-state properties again.
            ItemsSource.CountChanged.Subscribe(_ => OnItemsCountChanged());
        }

        protected IRestService RestService { get; }

        public SourceList<TApiDataModel> ItemsSource { get; } = new SourceList<TApiDataModel>();

        protected CompositeDisposable DisposableItems { get; } = new CompositeDisposable();

        public ReadOnlyObservableCollection<TDataModel> Items
        {
            get => _items;
            private set => SetProperty(ref _items, value);
        }

        public virtual bool IsListLoaded
        {
            get => _isListLoaded;
            set
            {
                SetProperty(ref _isListLoaded, value);
                // The view-state properties depend on this flag, so they are raised with it; the
                // same holds for the two setters below.
                RaiseListStateChanged();
            }
        }

        public bool IsDataFetchInProgress
        {
            get => _isDataFetchInProgress;
            set
            {
                SetProperty(ref _isDataFetchInProgress, value);
                RaiseListStateChanged();
            }
        }

        public bool IsRefreshingInProgress
        {
            get => _isRefreshingInProgress;
            set
            {
                SetProperty(ref _isRefreshingInProgress, value);
                RaiseListStateChanged();
            }
        }

        public bool HasListLoadFailed
        {
            get => _hasListLoadFailed;
            set => SetProperty(ref _hasListLoadFailed, value);
        }

        public ListLoadFailureReason ListloadingFailureReason
        {
            get => _listloadingFailureReason;
            set => SetProperty(ref _listloadingFailureReason, value);
        }

        protected virtual int ItemsCount => ItemsSource.Count;

        public virtual bool HasAnyItems => ItemsCount > 0;

        /// <summary>
        /// Example: a load that returned nothing, with no refresh running, shows the empty view.
        /// During a refresh the empty view stays hidden even though the list is empty for a moment.
        /// </summary>
        public virtual bool ShouldPresentEmptyView => !HasAnyItems && IsListLoaded && !IsRefreshingInProgress;

        /// <summary>
        /// True only until the first fetch finishes. A failed fetch also sets IsListLoaded, so this
        /// turns false on failure as well.
        /// </summary>
        public virtual bool ShouldPresentFirstLoadingView => !HasAnyItems && !IsListLoaded;

        /// <summary>
        /// A new command is built on each read, and the base does nothing on tap.
        /// </summary>
        public virtual MvxCommand<TApiDataModel> ItemTapped => new MvxCommand<TApiDataModel>(_ => { });

        public MvxCommand RefreshCommand => new MvxExceptionGuardedCommand(async () =>
        {
            await ReloadData();
            // ReloadData never rethrows fetch failures, so this message is also sent after a
            // failed refresh. Its callback, when invoked, publishes
            // RefreshFinishedActionExecutedMvxMessage for the same view model.
            ServicesLocation.Messenger.Publish(new RefreshFinishedMvxMessage(this,
                () => ServicesLocation.Messenger.Publish(new RefreshFinishedActionExecutedMvxMessage(this))));
        });

        public MvxCommand LoadMoreCommand => new MvxExceptionGuardedCommand(async () =>
        {
            // The page starts at ItemsCount: with 20 items loaded the call is GetItems(20). A
            // failed fetch adds nothing and leaves the current items in place.
            var items = await FetchItems(LoadMoreItems);
            ItemsSource.AddRange(items);
        });

        protected abstract Task<IEnumerable<TApiDataModel>> GetItems(int startIndex);

        /// <summary>
        /// Refresh asks for page 0 unless a subclass overrides this.
        /// </summary>
        protected virtual Task<IEnumerable<TApiDataModel>> GetItemsForRefresh() => GetItems(0);

        protected abstract IObservable<IChangeSet<TDataModel>> GetObservableChangeSet();

        /// <summary>
        /// The offset comes from ItemsCount, which subclasses may override to count something other
        /// than ItemsSource.
        /// </summary>
        public virtual Task<IEnumerable<TApiDataModel>> LoadMoreItems() => GetItems(ItemsCount);

        protected virtual void BuildAndSetObservable()
        {
            // Bind fills a ReadOnlyObservableCollection from the change set. The subscription is
            // kept in DisposableItems so that Dispose ends it.
            DisposableItems.Add(GetObservableChangeSet().Bind(out var items).Subscribe());
            Items = items;
        }

        public override async Task Load()
        {
            await base.Load();
            // The pipeline is built only on the first Load, so a repeated Load does not stack a
            // second binding on ItemsSource.
            if (Items == null)
            {
                BuildAndSetObservable();
            }

            var firstPage = await FetchItems(() => GetItems(0));
            // Page 0 replaces the contents rather than appending, so another Load resets the list
            // to its first page.
            ItemsSource.Edit(list => OnReload(list, firstPage));
        }

        public async Task ReloadData()
        {
            // Set for the whole refresh so that ShouldPresentEmptyView stays false while the list
            // is being replaced.
            IsRefreshingInProgress = true;
            try
            {
                var items = await FetchItems(GetItemsForRefresh);
                ItemsSource.Edit(list => OnReload(list, items));
            }
            finally
            {
                IsRefreshingInProgress = false;
            }
        }

        /// <summary>
        /// Runs inside ItemsSource.Edit, so the Clear and the AddRange reach observers as one
        /// change set. Overrides can merge the items instead of replacing them.
        /// </summary>
        public virtual void OnReload(IExtendedList<TApiDataModel> innerList, IEnumerable<TApiDataModel> itemsToReload)
        {
            innerList.Clear();
            innerList.AddRange(itemsToReload);
        }

        public void DeleteItem(TApiDataModel item)
        {
            ItemsSource.Remove(item);
        }

        protected virtual void OnItemsCountChanged()
        {
            RaisePropertyChanged(nameof(HasAnyItems));
            RaiseListStateChanged();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposableItems.Dispose();
        }

        private async Task<IEnumerable<TApiDataModel>> FetchItems(Func<Task<IEnumerable<TApiDataModel>>> fetch)
        {
            IsDataFetchInProgress = true;
            try
            {
                // A null result becomes an empty list. ToList runs the sequence once, so later
                // consumers do not evaluate it again.
                var items = (await fetch())?.ToList() ?? new List<TApiDataModel>();
                HasListLoadFailed = false;
                return items;
            }
            catch (Exception exception)
            {
                // Load and ReloadData pass the empty result on to OnReload, so a failed load or
                // refresh clears the list. A failed load-more leaves it untouched.
                ListloadingFailureReason = exception.BuildListLoadFailureReason();
                HasListLoadFailed = true;
                // API-related failures are reported only through ListloadingFailureReason; any
                // other exception also goes to the global exception guard.
                if (!exception.IsApiRelatedException())
                {
                    ServicesLocation.ExceptionGuard.OnException(exception);
                }

                return Enumerable.Empty<TApiDataModel>();
            }
            finally
            {
                IsDataFetchInProgress = false;
                // Set in finally, so the first-loading view goes away after a success and after a
                // failure alike.
                IsListLoaded = true;
            }
        }

        private void RaiseListStateChanged()
        {
            RaisePropertyChanged(nameof(ShouldPresentEmptyView));
            RaisePropertyChanged(nameof(ShouldPresentFirstLoadingView));
        }
    }
}
