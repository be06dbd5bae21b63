/*
 * Lists knowledge items. It fetches either search results or a page of items from the knowledge
 * API, wraps each one in a loadable item view model, and replaces the observed source collection
 * as a whole. Tapping an item opens its details and passes a share flag that subclasses can switch
 * on.
 */
using DynamicData;
using WELVIZO.Commands;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.Knowledge;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Tabs.Filter;
using MvvmCross.Commands;
using Refit;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WELVIZO.ViewModels.Knowledge
{
    public class KnowledgeListViewModel : AbstractBaseSearchListViewModel<string, LoadableItemViewModel<KnowledgeItem>, LoadableItemViewModel<KnowledgeItem>>,
        IFilteredListViewModel
    {
        public KnowledgeListViewModel(IRestService restService) : base(restService)
        {
        }

        public Filter Filter { get; set; }

        /// <summary>
        /// Each read of this property builds a new guarded command, which copies the tapped
        /// wrapper's inner item and the current share flag into the navigation data.
        /// </summary>
        public override MvxCommand<LoadableItemViewModel<KnowledgeItem>> ItemTapped =>
            new MvxExceptionGuardedCommand<LoadableItemViewModel<KnowledgeItem>>(item =>
                ShowViewModel<KnowledgeDetailsViewModel, KnowledgeDetailsNavigationData>(
                    new KnowledgeDetailsNavigationData
                    {
                        KnowledgeItem = item.Item,
                        HasShareOptionEnabled = HasDetailsShareOptionEnabled
                    }));

        protected virtual bool HasDetailsShareOptionEnabled => false;

        public override void OnSearch(string word)
        {
            base.OnSearch(word);

            if (Items == null)
                return;

            // Null items, or items with no inner item, are skipped, and every other item is told
            // its title changed after the base search has run.
            foreach (var i in Items)
                i?.Item?.OnTitleChanged();
        }

        protected override void EditDiff(IEnumerable<LoadableItemViewModel<KnowledgeItem>> items)
        {
            // The whole contents are replaced rather than merged, so observers see a clear
            // followed by one bulk add.
            ItemsSource.Clear();
            ItemsSource.AddRange(items);
        }

        protected override async Task<IEnumerable<LoadableItemViewModel<KnowledgeItem>>>
            GetItemsWithSearchFilter(int startIndex, string searchBy = null)
        {
            searchBy = searchBy ?? string.Empty;
            IEnumerable<KnowledgeItem> items;
            // A null query counts as empty, and only queries of three or more characters use the
            // search endpoint, where startIndex is ignored. For example, "ab" has length 2, so it
            // loads the page of 15 items that starts at startIndex.
            if (searchBy.Length >= 3)
            {
                var response = await RestService.Execute<IKnowledgeApi, ApiResponseWithStatus<KnowledgeSearchItemsResult>>(api =>
                    api.SearchForKnowledgeItems(searchBy));
                // A failed call or a payload status of "error" gives an empty list instead of
                // throwing.
                if (!response.IsSuccess || response.Results.Status == "error")
                    return new List<LoadableItemViewModel<KnowledgeItem>>();
                items = response.Results.Payload.KnowledgeItems;
            }
            else
            {
                var response = await RestService.Execute<IKnowledgeApi, ApiResponseWithStatus<KnowledgeItemsResult>>(api =>
                    api.GetKnowledgeItems(startIndex, 15));
                if (!response.IsSuccess || response.Results.Status == "error")
                    return new List<LoadableItemViewModel<KnowledgeItem>>();
                items = response.Results.Payload.KnowledgeItems;
            }

            return items.Select(x => new LoadableItemViewModel<KnowledgeItem>(x));
        }

        protected override IObservable<IChangeSet<LoadableItemViewModel<KnowledgeItem>>> GetObservableChangeSet()
        {
            // Change notifications are delivered on the synchronization context that is current
            // when this method is called.
            return ItemsSource.Connect().ObserveOn(SynchronizationContext.Current);
        }
    }
}
