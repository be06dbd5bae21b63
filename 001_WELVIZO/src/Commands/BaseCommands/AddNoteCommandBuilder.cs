/*
 * Base for commands that add a note through a REST call that each subclass supplies, and then
 * react to the outcome. ExecuteCommandAction reads the view model's note, awaits the call and
 * hands the Response to Handle. On success it shows a toast with SuccessToastContent, passes the
 * note to PublishAddNoteMessage, and defers closing the view model and OnSuccess through
 * EnqueueAfterCommandExecuted. On failure it shows the error message as a toast and passes an
 * empty string instead.
 */
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.Utilities;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base.Note;

namespace WELVIZO.Commands.BaseCommands
{
    public abstract class AddNoteCommandBuilder<TNavigationData> : AsyncGuardedCommandBuilder where TNavigationData : IdNavigationData
    {
        protected readonly AddNoteViewModel<TNavigationData> AddNoteViewModel;
        private readonly IRestService _restService;

        protected AddNoteCommandBuilder(AddNoteViewModel<TNavigationData> addNoteViewModel, IRestService restService)
        {
            AddNoteViewModel = addNoteViewModel;
            _restService = restService;
        }

        protected sealed override async Task ExecuteCommandAction()
        {
            // The note is read before the await, so the published note is the text that was sent
            // even if Note changes during the call.
            var noteContent = AddNoteViewModel.Note;
            var apiResponse = await ExecuteRestCall(_restService);
            apiResponse.Handle(() =>
            {
                ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, SuccessToastContent));
                PublishAddNoteMessage(noteContent);
                EnqueueAfterCommandExecuted(() =>
                {
                    AddNoteViewModel.Close();
                    OnSuccess();
                });
            }, msg =>
            {
                ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, msg));
                PublishAddNoteMessage(string.Empty);
            });
        }

        protected abstract Task<Response> ExecuteRestCall(IRestService restService);

        protected abstract string SuccessToastContent { get; }

        /// <summary>
        /// This hook runs on both outcomes, so an override must handle the empty string that
        /// failure passes in. The default does nothing.
        /// </summary>
        protected virtual void PublishAddNoteMessage(string noteContent) { }

        protected virtual void OnSuccess() { }
    }
}
