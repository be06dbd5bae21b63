/*
 * Deletes the displayed ticket once the user confirms. It publishes a yes/no question message and
 * awaits a TaskCompletionSource that the dialog's callbacks complete. It then calls the ticket
 * API's Delete and turns the result into a Response<string> holding the server's message. On
 * success the information toast, closing the view model and the ItemRemoved message are queued
 * with EnqueueAfterCommandExecuted. On failure an error toast with the formatted errors is
 * published at once.
 */
using System;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.ViewModels.Tickets;
using System.Threading.Tasks;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.ApiResponses;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Services.Rest;
using static WELVIZO.Services.ServicesLocation;
using WELVIZO.Model.ServiceObjects.Tickets;

namespace WELVIZO.Commands.TicketDetailsVM
{
    public class DeleteTicketCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly TicketDetailsViewModel _ticketDetailsViewModel;
        private readonly IRestService _restService;

        public DeleteTicketCommandBuilder(TicketDetailsViewModel ticketDetailsViewModel, IRestService restService)
        {
            _ticketDetailsViewModel = ticketDetailsViewModel;
            _restService = restService;
        }

        protected override async Task ExecuteCommandAction()
        {
            // Turns the callback-based dialog into something awaitable. SetResult throws if called
            // twice, so only one of OnNo or OnYes may fire, and only once. If neither fires, the
            // command never resumes.
            var tcsResult = new TaskCompletionSource<bool>();

            Messenger.Publish(new QuestionMessageDialogMvxMessage(Resources.UserInterface.TicketDetails_Settings_RemoveTicketConfirmation_Title,
                Resources.UserInterface.TicketDetails_Settings_RemoveTicketConfirmation, sender: this)
            {
                OnNo = () => tcsResult.SetResult(false),
                OnYes = () => tcsResult.SetResult(true)
            });

            bool resultYes = await tcsResult.Task;

            // A "no" answer ends the command with no request and no message.
            if (resultYes == false)
            {
                return;
            }

            var response = await ExecuteRestCall(_restService);

            if (response.IsSuccess)
            {
                // The queued steps run in order: the toast, then closing the view model, then
                // announcing the removal with the ticket object still held by the view model.
                EnqueueAfterCommandExecuted(() =>
                                {
                                    Messenger.Publish(new ToastMvxMessage(this, response.Results)
                                    {
                                        Style = ToastMvxMessage.ToastStyle.Information
                                    });

                                    _ticketDetailsViewModel.Close();

                                    Messenger.Publish(new ItemRemovedMvxMessage<TicketDetails>(_ticketDetailsViewModel.Ticket, this));
                                });
                
            }
            else
            {
                // The error path closes nothing and the view model stays open.
                Messenger.Publish(new ToastMvxMessage(this, response.FormattedErrorMessages)
                {
                    Style = ToastMvxMessage.ToastStyle.Error
                });
            }
        }

        /// <summary>
        /// A failed API response becomes a failed Response&lt;string&gt; through
        /// CloneFailedResponse. A successful one is wrapped around Results.Message, so
        /// response.Results in the toast is that message text.
        /// </summary>
        protected async Task<Response<string>> ExecuteRestCall(IRestService restService)
        {
            var ticketId = _ticketDetailsViewModel.Ticket.Id.ToString();

            var response = await restService.Execute((ITicketApi api) => api.Delete(ticketId));

            if (!response.IsSuccess)
            {
                return response.CloneFailedResponse<string>();
            }

            return new Response<string>(response.Results.Message);
        }
    }
}
