/*
 * Shows saved filters as a list sorted by id and leaves the fetch call to each subclass. Loading
 * first refreshes the current operator, then asks the subclass for filters and wraps each one as a
 * loadable item; a failed fetch gives an empty list. A published-filter message reloads the whole
 * list. On resume, messages of that type held in the app's message queue are resent and cleared,
 * so they reach the observer registered here.
 */
using DynamicData;
using WELVIZO.Commands.FilterRelated;
using WELVIZO.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace WELVIZO.ViewModels.Filters
{
    public abstract class BaseFilterListViewModel : DefaultBaseListViewModel<String, LoadableItemViewModel<Model.ServiceObjects.Tickets.Filter>>
    {
        public BaseFilterListViewModel(IRestService restService)
            : base(restService)
        {
            // A published filter only announces that one was added (it carries no id or name), so
            // the list is fetched again.
            MessageObservers?
                .AddObservers(new InvokeActionMessageObserver<Messenging.Messages.ItemPublishedMvxMessage<Model.ServiceObjects.Tickets.Filter>>(
                    async message =>
                    {
                        await ReloadData();
                    }
                ))
            ;
        }


        public override void Resumed()
        {
            base.Resumed();
            // This must come after base.Resumed so the resent messages are published once the base
            // resume logic has run.
            ServicesLocation.MessageQueue.ResendAndClearMessages<Messenging.Messages.ItemPublishedMvxMessage<Model.ServiceObjects.Tickets.Filter>>();
        }

        protected override IObservable<DynamicData.IChangeSet<LoadableItemViewModel<Model.ServiceObjects.Tickets.Filter>>> GetObservableChangeSet()
        {
            // Changes are moved onto the synchronization context captured at this call and then
            // sorted by ascending filter id, for example ids 9, 2, 5 show as 2, 5, 9.
            return base.GetObservableChangeSet()
                .ObserveOn(System.Threading.SynchronizationContext.Current)
                .Sort(Comparer<LoadableItemViewModel<Model.ServiceObjects.Tickets.Filter>>.Create(
                    (x, y) =>
                    {
                        return x.Item.Id.CompareTo(y.Item.Id);
                    }
                ));
        }

        public MvxCommand<LoadableItemViewModel<Model.ServiceObjects.Tickets.Filter>>
            RemoveFilterCommand
        {
            get
            {
                // A new command is built on every get and bound to the current ItemsSource and
                // rest service.
                return new RemoveFilterAsyncCommandBuilder(ItemsSource, RestService).BuildCommand();
            }
        }

        public abstract MvxCommand AddFilterCommand { get; }

        /// <summary>
        /// Sealed, so subclasses change only how filters are fetched, through GetFilters.
        /// </summary>
        protected sealed override async Task<IEnumerable<LoadableItemViewModel<Model.ServiceObjects.Tickets.Filter>>>
            GetItems(int startIndex)
        {
            await GetCurrentOperator(false);
            var result = await GetFilters();

            // A failed response yields an empty list instead of an exception, so the list just
            // shows no items.
            if(result.IsSuccess == false)
                return Enumerable.Empty<LoadableItemViewModel<Model.ServiceObjects.Tickets.Filter>>();

            return result.Results.Payload.Select(x => new LoadableItemViewModel<Model.ServiceObjects.Tickets.Filter>(new Model.ServiceObjects.Tickets.Filter((Model.ServiceObjects.Tickets.Filter)x)));
        }

        protected abstract Task<Model.Utilities.Response<Model.ApiResponses.LHApiResponse<IEnumerable<Model.ServiceObjects.Tickets.FilterResponse>>>> GetFilters();
    }
}
