/*
 * Shows the phone numbers available for proactive SMS invitations, fetched from the chat API as a
 * searchable list sorted ordinally, and publishes the one the user picks. The navigation parameter
 * is kept as a tag and attached to the published message, so the opener (for example
 * ProactiveInviteChatViewModel with "FROM") knows which field to fill. Search works by pushing a
 * new filter predicate into a subject whenever SearchQuery changes. The same subject also triggers
 * a re-sort.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Threading;
using System.Threading.Tasks;
using DynamicData;
using WELVIZO.Commands;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.ViewModels.Chat
{
    public class SelectVisitorPhoneNumberViewModel : AbstractBaseListViewModel<string, VisitorPhoneNumber, VisitorPhoneNumber>
    {
        private readonly IRestService _restService;

        public SelectVisitorPhoneNumberViewModel(IRestService restService) : base(restService)
        {
            _restService = restService;
        }

        private string _parameter;

        public override void Prepare(string parameter)
        {
            base.Prepare(parameter);
            // Stored so that PickNumber can send it back as the message Tag.
            _parameter = parameter;
        }

        public MvxCommand<VisitorPhoneNumber> PickNumber =>
            new MvxExceptionGuardedCommand<VisitorPhoneNumber>(
                (VisitorPhoneNumber visitorPhoneNumber) =>
                {
                    ServicesLocation.Messenger.Publish(new ItemPublishedMvxMessage<VisitorPhoneNumber>(visitorPhoneNumber, this)
                    {
                        Tag = _parameter
                    });

                    // The message is published first, so it goes out before the screen closes.
                    Close();
                });

        protected override async Task<IEnumerable<VisitorPhoneNumber>> GetItems(int startIndex)
        {
            // startIndex is not used, because the whole list is fetched in one call. A null
            // Payload would make the Select below throw.
            var response = await _restService.Execute<IChatApi, Model.ApiResponses.ApiResponseWithStatus<IEnumerable<string>>>(api =>
                api.GetProactiveInvitationSmsNumbers(CancellationToken.None));

            return response.Results.Payload.Select(x => new VisitorPhoneNumber { PhoneNumber = x });
        }

        private readonly Subject<Func<VisitorPhoneNumber, bool>> _searchTagPredicateSubject = new Subject<Func<VisitorPhoneNumber, bool>>();

        private string _searchQuery;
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
            // The predicate reads SearchQuery when it runs, not when it is created, and matches
            // case-insensitively after trimming. Example: the query " 555 " keeps "+15550100"; a
            // query of only spaces trims to "", which every number contains, so all numbers stay
            // visible.
            _searchTagPredicateSubject.OnNext(x => string.IsNullOrEmpty(SearchQuery) || x.PhoneNumber.ToLower().Contains(SearchQuery.Trim().ToLower()));
        }

        protected override void BuildAndSetObservable()
        {
            base.BuildAndSetObservable();
            // A plain Subject holds no value, so the first predicate is pushed after the base has
            // built the pipeline; without it the filter would have no predicate to apply.
            OnSearchQueryChanged();
        }

        protected override IObservable<IChangeSet<VisitorPhoneNumber>> GetObservableChangeSet()
        {
            // Each predicate emission is mapped to Unit and also fed to Sort as its resort signal,
            // so the list is re-sorted whenever the filter changes.
            return ItemsSource.Connect().Filter(_searchTagPredicateSubject).
                Sort(Comparer<VisitorPhoneNumber>.Create((x, y) => string.Compare(x.PhoneNumber, y.PhoneNumber, StringComparison.Ordinal)),
                    SortOptions.None,
                    _searchTagPredicateSubject.Select(x => Unit.Default));
        }
    }
}
