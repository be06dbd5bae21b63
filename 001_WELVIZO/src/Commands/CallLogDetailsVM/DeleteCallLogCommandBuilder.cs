/*
 * Deletes a call log using the note entered in DeleteCallLogNoteViewModel and reports the outcome.
 * The delete request runs inside the guarded command action. The reply is handled through
 * EnqueueAfterCommandExecuted, so the success or error toast and the closing of the view happen
 * only after the command action finishes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Calls;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.CallLogs;

namespace WELVIZO.Commands.CallLogDetailsVM
{
    public class DeleteCallLogCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly DeleteCallLogNoteViewModel _viewModel;
        private readonly IRestService _restService;

        public DeleteCallLogCommandBuilder(DeleteCallLogNoteViewModel viewModel, IRestService restService)
        {
            _viewModel = viewModel;
            _restService = restService;
        }

        protected override async Task ExecuteCommandAction()
        {
            // Captured before the await, so the deleted message carries the id that was actually
            // sent even if the view model changes meanwhile.
            var id = _viewModel.Id;
            var request = new DeleteCallNotesRequest
            {
                Notes = _viewModel.Note
            };

            var deleteResponse = await _restService.Execute<ICallLogApi>(api => api.Delete(id, request, CancellationToken.None));

            EnqueueAfterCommandExecuted(()=> deleteResponse.Handle(
                () =>
                {
                    Services.ServicesLocation.Messenger.Publish(new CallbackDeletedMessage(this, id));
                    Services.ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, "We have just deleted requested call.")
                    {
                        Style = ToastMvxMessage.ToastStyle.Information
                    });
                    // Only the success path closes the view; on error a toast with the API's
                    // message is shown and the view stays open.
                    _viewModel.Close();
                }, errorMsg =>
                    Services.ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, errorMsg)
                    {
                        Style = ToastMvxMessage.ToastStyle.Information
                    })));
        }
    }
}
