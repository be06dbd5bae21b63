/*
 * Handles a tap on a canned-response set: it fetches that set's content, then navigates either
 * deeper into the set hierarchy or to the content screen. The tapped item's IsLoading flag is on
 * during the request and is cleared in the finally block even if the call throws. A failed
 * response publishes a dialog with the formatted error messages and stops. On success, the choice
 * of screen depends on whether any set in the navigation data names the tapped item as its parent,
 * and the navigation itself is queued through EnqueueAfterCommandExecuted.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.ServiceObjects.CannedResponseSets;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Chat;

namespace WELVIZO.Commands.CannedResponsesVM
{
	internal class TransferToCannedResponseSetOrItemAsyncCommandBuilder : AsyncGuardedCommandBuilder<LoadableItemViewModel<CannedResponseSetItem>>
    {
        private readonly IRestService _restService;
        private readonly CannedResponseSetListNavigationData _navigationData;
        private readonly CannedResponseSetsListViewModel _viewModel;

        public TransferToCannedResponseSetOrItemAsyncCommandBuilder(IRestService restService, CannedResponseSetListNavigationData navigationData, CannedResponseSetsListViewModel viewModel)
        {
            _restService = restService;
            _navigationData = navigationData;
            _viewModel = viewModel;
        }

        protected override async Task ExecuteCommandAction(LoadableItemViewModel<CannedResponseSetItem> tappedItem)
        {
            var item = tappedItem.Item;
            try
            {
                tappedItem.IsLoading = true;
                var response = await _restService.Execute((ICannedSetsApi api) => api.GetCannedResponseSetContent(item.Id, default(CancellationToken)));
                tappedItem.IsLoading = false;
                if (!response.IsSuccess)
                {
                    ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                    {
                        Title = UserInterface.Response_Failed,
                        Message = response.FormattedErrorMessages
                    });
                    return;
                }

                // A set counts as a branch when another set lists it as its parent. For example,
                // with a set of Id 5 and a set of Id 8 whose ParentId is 5, tapping 5 opens
                // another list for parent 5, while tapping 8 finds no child and falls through to
                // the content screen.
                if (_navigationData.Sets.Any(x => x.ParentId == item.Id))
                {
                    EnqueueAfterCommandExecuted(() =>
                    {
                        _viewModel.ShowViewModel<CannedResponseSetsListViewModel, CannedResponseSetListNavigationData>(new CannedResponseSetListNavigationData
                        {
                            RequestedParentId = item.Id,
                            Sets = _navigationData.Sets,
                            SetContent = response.Results.Payload.SetContent
                        });
                    });
                    return;
                }

                // Leaf sets open the content view with the fetched content and the set's name.
                EnqueueAfterCommandExecuted(() =>
                {
                    _viewModel.ShowViewModel<CannedResponseSetContentViewModel, CannedResponseSetContentNavigationData>(new CannedResponseSetContentNavigationData
                    {
                        Sets = response.Results.Payload.SetContent,
                        SetName = item.Name,
                    });
                });
            }
            finally
            {
                tappedItem.IsLoading = false;
            }
        }
    }
}
