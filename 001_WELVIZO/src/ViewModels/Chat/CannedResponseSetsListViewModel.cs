/*
 * Builds one level of the list from the navigation parameter rather than fetching it here. Sets
 * whose ParentId equals RequestedParentId, plus every response in SetContent, are wrapped into
 * groups, filtered by the search text and returned as a single page. Tapping a set passes it to
 * the transfer command builder, together with the parameter and this view model. Tapping a
 * response publishes its message text for the chat and closes this screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Commands;
using WELVIZO.Commands.CannedResponsesVM;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Model;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.ServiceObjects.CannedResponseSets;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using DynamicData;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Chat
{
    /// <summary>
    /// One level of the canned-response tree: the sets under the requested parent, then the
    /// responses of the opened set. A set opens the next level; a response goes into the chat.
    /// </summary>
    public class CannedResponseSetsListViewModel : AbstractBaseSearchListViewModel<CannedResponseSetListNavigationData, CannedResponseItemGroup, CannedResponseItemGroup>
    {
        public CannedResponseSetsListViewModel(IRestService restService) : base(restService)
        {
        }

        /// <summary>
        /// The title is the name of the set whose Id equals RequestedParentId; with no parameter or
        /// no matching set, the fixed title is shown.
        /// </summary>
        public string SetName => Parameter?.Sets?.FirstOrDefault(x => x.Id == Parameter.RequestedParentId)?.Name ?? "Canned responses";

        /// <summary>
        /// A row is bound to its group's set or response, and that is what a tap hands in.
        /// </summary>
        public MvxCommand<object> ItemSelected => new MvxExceptionGuardedCommand<object>(item =>
        {
            if (item is LoadableItemViewModel<CannedResponseSetItem> setContent)
            {
                new TransferToCannedResponseSetOrItemAsyncCommandBuilder(RestService, Parameter, this).BuildCommand().Execute(setContent);
                return;
            }

            // Any item that is not a set wrapper is cast to CannedResponseItem, so a tap handing
            // in another type throws InvalidCastException.
            ServicesLocation.Messenger.Publish(new CannedResponseRequestMvxMessage(((CannedResponseItem)item).Message, this));
            Close();
        });

        protected override IObservable<IChangeSet<CannedResponseItemGroup>> GetObservableChangeSet() => ItemsSource.Connect();

        protected override Task<IEnumerable<CannedResponseItemGroup>> GetItemsWithSearchFilter(int startIndex, string searchBy = null)
        {
            var sets = (Parameter?.Sets ?? Enumerable.Empty<CannedResponseSetItem>())
                .Where(x => x.ParentId == Parameter?.RequestedParentId && Matches(x.Name, searchBy))
                .Select(x => new CannedResponseItemGroup { SetContent = new LoadableItemViewModel<CannedResponseSetItem>(x) });
            var responses = (Parameter?.SetContent ?? Enumerable.Empty<CannedResponseItem>())
                .Where(x => Matches(x.Title, searchBy) || Matches(x.Message, searchBy))
                .Select(x => new CannedResponseItemGroup { Set = x });
            // Only startIndex 0 returns rows, sets first and then responses; any later page
            // request gets an empty result.
            return Task.FromResult(startIndex == 0 ? sets.Concat(responses).ToList() : Enumerable.Empty<CannedResponseItemGroup>());
        }

        /// <summary>
        /// A null or empty search matches every row, and null text counts as empty. For example,
        /// with search "re", a response with a null Title is kept only if its Message contains
        /// "re", ignoring case in the current culture.
        /// </summary>
        private static bool Matches(string text, string searchBy) =>
            string.IsNullOrEmpty(searchBy) || (text ?? string.Empty).IndexOf(searchBy, StringComparison.CurrentCultureIgnoreCase) >= 0;
    }
}
