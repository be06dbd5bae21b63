/*
 * Loads a visitor's details using the id of the given PersonAdapter, then navigates to
 * VisitorDetailsViewModel with them. On failure, a dialog titled with the failed-response text
 * shows the formatted errors and no navigation happens. Both the navigation and the dialog are
 * queued with EnqueueAfterCommandExecuted rather than run straight away.
 */
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.People;
using WELVIZO.Model.Utilities;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.Services.Chat;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Visitors;

namespace WELVIZO.Commands.Chat
{
    public class TransferToVisitorDetailsCommandBuilder : AsyncGuardedCommandBuilder
    {
        readonly PersonAdapter _navigationParams;
        readonly VisitorService _visitorService;
        readonly IBaseApplicationViewModel _viewModel;

        public TransferToVisitorDetailsCommandBuilder(IBaseApplicationViewModel viewModel, PersonAdapter navigationParams, VisitorService visitorService)
        {
            _viewModel = viewModel;
            _navigationParams = navigationParams;
            _visitorService = visitorService;
        }

        protected override async Task ExecuteCommandAction()
        {
            var visitorDetailsResponse = await _visitorService.GetDetails(_navigationParams.Id);

            if (!visitorDetailsResponse.IsSuccess)
            {
                OnError(visitorDetailsResponse.FormattedErrorMessages);
                return;
            }

            var visitorDetails = visitorDetailsResponse.Results;
            // The adapter that started the command is attached to the loaded details, so the
            // details screen receives it along with the navigation data.
            visitorDetails.PersonAdapter = _navigationParams;

            EnqueueAfterCommandExecuted(() => _viewModel.ShowViewModel<VisitorDetailsViewModel, Model.Navigation.VisitorDetailsNavigationData>(visitorDetails));
        }

        /// <summary>
        /// The dialog is queued the same way the navigation is, so an error appears only after the
        /// command has finished.
        /// </summary>
        void OnError(string errorMsg)
        {
            EnqueueAfterCommandExecuted(() =>
            {
		         ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                {
                    Title = UserInterface.Response_Failed,
                    Message = errorMsg
                });
            });
        }
    }
}
