/*
 * Sends a chat message through the chat service. When the request has translation set, it takes
 * the raw request path with a translation payload; otherwise it sends plain text. The outcome is
 * handled later, queued with EnqueueAfterCommandExecuted. Success publishes
 * ChatMessageSentSuccessMvxMessage, and failure publishes an error toast with the error text.
 */
using System.Threading.Tasks;
using WELVIZO.Model.Requests;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets.Request;
using WELVIZO.Services;
using WELVIZO.Services.Chat;
using Newtonsoft.Json;

namespace WELVIZO.Commands.Chat
{
    public class SendMessageCommandBuilder : AsyncGuardedCommandBuilder<AddChatMessageRequest>
    {
        readonly IChatMessageService _chatMessageService;

        public SendMessageCommandBuilder(IChatMessageService chatMessageService)
        {
            _chatMessageService = chatMessageService;
        }

        protected override bool ShouldNotifyAboutProgress => true;

        protected override async Task ExecuteCommandAction(AddChatMessageRequest item)
        {
            // Both branches assign this variable, so Handle is never reached while it still holds
            // the initial null.
            Response sendChatMessageResponse = null;
            // With translation set, the content and both language names are serialized into one
            // JSON request; otherwise SendMessage receives only the content string.
            if (item.IsTranslationSet)
            {
                var chatMessageTranslationRequest = new ChatChannelTranslateMessageSendRequest
                {
                    Message = item.Content,
                    CustomerLanguage = item.CustomerLanguage,
                    OperatorLanguage = item.OperatorLanguage
                };
                sendChatMessageResponse =
                    await _chatMessageService.SendMessageRequest(JsonConvert.SerializeObject(
                        chatMessageTranslationRequest));
            }
            else
            {
                sendChatMessageResponse = await _chatMessageService.SendMessage(item.Content);
            }

            // The lambda captures the response and runs only after the command has finished, so
            // message publishing is deferred rather than immediate.
            EnqueueAfterCommandExecuted(() => sendChatMessageResponse.Handle(() =>
                {
                    ServicesLocation.Messenger.Publish(new ChatMessageSentSuccessMvxMessage(this));
                },
                errorMsg =>
                {
                    ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, errorMsg)
                    {
                        Style = ToastMvxMessage.ToastStyle.Error
                    });
                }));
        }
    }
}
