/*
 * Submits the add-filter form through its view model and reports the outcome through the shared
 * messenger. On success, closing the view, the confirmation toast and a filter-published message
 * are all deferred through EnqueueAfterCommandExecuted. On failure only an error toast is
 * published.
 */
using System.Threading.Tasks;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Services;
using WELVIZO.ViewModels.Base.Filtering;

namespace WELVIZO.Commands.FilterRelated
{
    public class AddFilterAsyncCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly AddFilterViewModel addFilterViewModel;

        public AddFilterAsyncCommandBuilder(AddFilterViewModel addFilterViewModel)
        {
            this.addFilterViewModel = addFilterViewModel;
        }

        protected override async Task ExecuteCommandAction()
        {
            var submitRequestResponse = await addFilterViewModel.SendSubmitRequestToApi();

            if (submitRequestResponse.IsSuccess)
            {
                // These steps are queued through EnqueueAfterCommandExecuted rather than run
                // inline, so the base class decides when the view closes and the messages go out.
                EnqueueAfterCommandExecuted(
                    () =>
                    {
                        addFilterViewModel.Close();
                        ServicesLocation.Messenger.Publish(
                            new ToastMvxMessage(
                                this,
                                submitRequestResponse.Results.Message)
                            {
                                Style = ToastMvxMessage.ToastStyle.Information
                            });
                        // A new, empty Filter is published rather than the one just submitted, so
                        // subscribers learn only that a filter was added, not its contents.
                        ServicesLocation.Messenger.Publish(
                            new ItemPublishedMvxMessage<Filter>(new Filter(), this));
                    });
            }
            else
            {
                // Failure does not close the view model, so the entered form stays open while the
                // error toast shows.
                ServicesLocation.Messenger.Publish(
                    new ToastMvxMessage(
                        this,
                        submitRequestResponse.FormattedErrorMessages)
                    {
                        Style = ToastMvxMessage.ToastStyle.Error
                    });
            }
        }
    }
}
