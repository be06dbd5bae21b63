/*
 * Tag picker: Prepare stores the tags passed in, and GetItems hands them to the base list.
 * GetObservableChangeSet filters them by a search predicate sent through a Subject and keeps them
 * sorted by Tag. Picking a tag publishes it as an ItemPublishedMvxMessage with this view model as
 * sender, then closes the view.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using WELVIZO.Commands;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.RestApi.Model;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace WELVIZO.ViewModels.Tickets
{
    public class TicketTagsViewModel : AbstractBaseListViewModel<IEnumerable<SystemTag>, SystemTag, SystemTag>
    {
        private string _searchQuery;
        private readonly Subject<Func<SystemTag, bool>> _searchTagPredicateSubject = new Subject<Func<SystemTag, bool>>();
        
        public TicketTagsViewModel(IRestService restService) : base(restService)
        {
        }

        public override void Prepare(IEnumerable<SystemTag> parameter)
        {
            AvailableTags = parameter;
        }

        public IEnumerable<SystemTag> AvailableTags { get; private set; }

        public MvxCommand<SystemTag> PickTag
        {
            get { return new MvxExceptionGuardedCommand<SystemTag>(tag => { ServicesLocation.Messenger.Publish(new ItemPublishedMvxMessage<SystemTag>(tag, this)); Close(); }); }
        }

        protected override Task<IEnumerable<SystemTag>> GetItems(int startIndex)
        {
            // The tags from Prepare are returned unchanged, whatever startIndex is.
            return Task.FromResult(AvailableTags);
        }

        public string SearchQuery
        {
            get { return _searchQuery; }
            set
            {
                if (_searchQuery != value)
                {
                    _searchQuery = value;
                    OnSearchQueryChanged();
                    RaisePropertyChanged(nameof(SearchQuery));
                }
            }
        }

        private void OnSearchQueryChanged()
        {
            // The query is trimmed and both sides are lowercased, so "urg " finds "Urgent". A null
            // or empty query shows every tag.
            _searchTagPredicateSubject.OnNext(x => string.IsNullOrEmpty(SearchQuery) || x.Tag.ToLower().Contains(SearchQuery.Trim().ToLower()));
        }

        protected override void BuildAndSetObservable()
        {
            base.BuildAndSetObservable();
            // Sent after the base builds the pipeline, since a Subject does not replay a predicate
            // sent before Filter subscribed.
            OnSearchQueryChanged();
        }

        protected override IObservable<IChangeSet<SystemTag>> GetObservableChangeSet()
        {
            // Sorting is ordinal on Tag, so "Zeta" comes before "alpha". Each new predicate also
            // triggers a resort, no comparer-change stream is given, and 50 is the reset threshold
            // passed to DynamicData.
            return ItemsSource
                .Connect()
                .Filter(_searchTagPredicateSubject)
                .Sort(Comparer<SystemTag>.Create((x, y) => string.Compare(x.Tag, y.Tag, StringComparison.Ordinal)),
                    SortOptions.None,
                    _searchTagPredicateSubject.Select(x => Unit.Default),
                    null,
                    50);
        }
    }
}
