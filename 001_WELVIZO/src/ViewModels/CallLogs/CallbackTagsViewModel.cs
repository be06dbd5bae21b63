/*
 * Shows the system tags passed in by navigation, filtered by a search text and sorted, and reports
 * the one the user picks. Prepare stores the tags and GetItems serves them unchanged.
 * GetObservableChangeSet filters them through predicates pushed whenever SearchQuery changes and
 * re-sorts on each push. PickTag publishes the chosen tag as a message, then closes the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using DynamicData;
using DynamicData.Binding;
using DynamicData.Kernel;
using WELVIZO.Commands;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.AddForm;
using WELVIZO.Model.Services;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.Model.Ticket;
using WELVIZO.RestApi.Model.ApiResponses;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using static WELVIZO.Services.ServicesLocation;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Localization;

namespace WELVIZO.ViewModels.CallLogs
{
    public class CallbackTagsViewModel : AbstractBaseListViewModel<IEnumerable<SystemTag>, SystemTag, SystemTag>
    {
        private string _searchQuery;
        /// <summary>
        /// A Subject keeps no last value, so the Filter has no predicate until the first push.
        /// </summary>
        private readonly Subject<Func<SystemTag, bool>> _searchTagPredicateSubject = new Subject<Func<SystemTag, bool>>();

        public CallbackTagsViewModel(IRestService restService) : base(restService)
        {
        }

        public override void Prepare(IEnumerable<SystemTag> parameter)
        {
            AvailableTags = parameter;
        }

        public IEnumerable<SystemTag> AvailableTags { get; private set; }

        public MvxCommand<SystemTag> PickTag => new MvxExceptionGuardedCommand<SystemTag>(tag =>
        {
            Messenger.Publish(new ItemPublishedMvxMessage<SystemTag>(tag, this));
            Close();
        });

        /// <summary>
        /// startIndex is ignored, and the whole list is returned whatever page is asked for.
        /// </summary>
        protected override Task<IEnumerable<SystemTag>> GetItems(int startIndex)
        {
            return Task.FromResult(AvailableTags);
        }

        public string SearchQuery
        {
            get => _searchQuery;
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
            // Matching is case-insensitive containment of the trimmed query, so " ur " matches
            // "Urgent". A whitespace-only query trims to empty, which Contains accepts, so every
            // tag passes.
            _searchTagPredicateSubject.OnNext(x => string.IsNullOrEmpty(SearchQuery) || x.Tag.ToLower().Contains(SearchQuery.Trim().ToLower()));
        }

        protected override void BuildAndSetObservable()
        {
            base.BuildAndSetObservable();
            // This pushes the first predicate after the base setup, so the filter has a value
            // before any typing.
            OnSearchQueryChanged();
        }

        protected override IObservable<IChangeSet<SystemTag>> GetObservableChangeSet()
        {
            // The sort is ordinal by Tag, so "Zoom" comes before "alpha". Every predicate push
            // also forces a resort, and 50 is the reset threshold.
            return ItemsSource.Connect()
                .Filter(_searchTagPredicateSubject)
                .Sort(Comparer<SystemTag>.Create((x, y) => String.Compare(x.Tag, y.Tag, StringComparison.Ordinal)),
                    SortOptions.None,
                    _searchTagPredicateSubject.Select(x => Unit.Default),
                    null,
                    50);
        }
    }
}
