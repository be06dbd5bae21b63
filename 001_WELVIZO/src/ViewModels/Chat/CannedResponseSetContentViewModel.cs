/*
 * Shows the responses of the set passed in the navigation data and filters them locally, without a
 * server call. A response matches when its title or message contains the search text, ignoring
 * case. All matches come back as one page at start index 0. Tapping a response publishes its text
 * for the chat and closes this screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Commands;
using WELVIZO.Messenging.Messages.Chat;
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
    /// The responses of one canned set; a tapped response goes into the chat.
    /// </summary>
    public class CannedResponseSetContentViewModel : AbstractBaseSearchListViewModel<CannedResponseSetContentNavigationData, CannedResponseItem, CannedResponseItem>
    {
        public CannedResponseSetContentViewModel(IRestService restService) : base(restService)
        {
        }

        public string SetName => Parameter?.SetName;

        public override MvxCommand<CannedResponseItem> ItemTapped => new MvxExceptionGuardedCommand<CannedResponseItem>(item =>
        {
            // Only the message text is published, with this view model as the sender.
            ServicesLocation.Messenger.Publish(new CannedResponseRequestMvxMessage(item.Message, this));
            Close();
        });

        /// <summary>
        /// There is no projection, so Items shows the fetched CannedResponseItem objects as they
        /// are.
        /// </summary>
        protected override IObservable<IChangeSet<CannedResponseItem>> GetObservableChangeSet() => ItemsSource.Connect();

        protected override Task<IEnumerable<CannedResponseItem>> GetItemsWithSearchFilter(int startIndex, string searchBy = null)
        {
            // Without a navigation parameter the list is empty. A null or empty search keeps every
            // response, and a null title or message counts as empty text.
            var items = (Parameter?.Sets ?? Enumerable.Empty<CannedResponseItem>())
                .Where(x => string.IsNullOrEmpty(searchBy)
                            || (x.Title ?? string.Empty).IndexOf(searchBy, StringComparison.CurrentCultureIgnoreCase) >= 0
                            || (x.Message ?? string.Empty).IndexOf(searchBy, StringComparison.CurrentCultureIgnoreCase) >= 0);
            // Any start index above 0 yields nothing, so load-more never duplicates the list.
            // Example: with 12 matches, GetItems(12) returns no items.
            return Task.FromResult(startIndex == 0 ? items.ToList() : Enumerable.Empty<CannedResponseItem>());
        }
    }
}
