/*
 * Logs another agent out after the user confirms in a yes/no dialog. ExecuteCommandAction waits
 * for the dialog answer, then sets the agent's IsLoggingOutInProgress flag around the
 * LogoutAnotherAgent REST call and clears it in finally. On success, a queued action marks the
 * agent offline and not chatting and shows an information toast. On failure an error toast is
 * published at once.
 */
using System.Linq.Expressions;
using System.Threading.Tasks;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.Utilities;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;

namespace WELVIZO.Commands.AgentProfile
{
    public class AgentLogoutCommandBuilder : AsyncGuardedCommandBuilder<Agent>
    {
        private readonly IRestService _restService;

        /// <summary>
        /// Progress for this command is shown through agent.IsLoggingOutInProgress instead.
        /// </summary>
        protected override bool ShouldNotifyAboutProgress => false;

        public AgentLogoutCommandBuilder(IRestService restService)
        {
            _restService = restService;
        }

        protected override async Task ExecuteCommandAction(Agent agent)
        {
            // Turns the dialog's OnYes and OnNo callbacks into an awaitable bool; the command
            // waits until one of them is called.
            var dialogAwaiter = new TaskCompletionSource<bool>();
            ServicesLocation.Messenger.Publish(new QuestionMessageDialogMvxMessage(
                UserInterface.Agent_Profile_Logout_Title, UserInterface.Agent_Profile_Logout_Confirmation, this)
            {
                OnYes = () => dialogAwaiter.SetResult(true),
                OnNo = () => dialogAwaiter.SetResult(false)
            });
            if (!(await dialogAwaiter.Task))
            {
                // Answering No ends the command before any flag is set or any request is made.
                return;
            }

            try
            {
                agent.IsLoggingOutInProgress = true;
                var agentId = agent.Id;
                var agentLogoutResponse = (await _restService.Execute<IAgentApi, Model.ApiResponses.ApiResponseWithStatus<object>>(api => api.LogoutAnotherAgent(agentId)))
                    .BuildApplicationResponse();
                agentLogoutResponse.Handle(() => EnqueueAfterCommandExecuted(() =>
                {
                    agent.IsOnline = false;
                    agent.IsChatting = false;
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, UserInterface.Agent_Profile_Logout_Success_Message) { Style = ToastMvxMessage.ToastStyle.Information });
                }), message => ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, message) { Style = ToastMvxMessage.ToastStyle.Error }));
            }
            finally
            {
                agent.IsLoggingOutInProgress = false;
            }
            
        }
    }
}
