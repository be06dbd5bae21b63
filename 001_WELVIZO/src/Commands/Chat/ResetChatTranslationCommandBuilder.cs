/*
 * Asks the chat service to turn translation off by sending a set-language command whose operator
 * and customer names are empty. Only when that send succeeds does it blank both language
 * properties on the shared ChatViewModel. It uses the same message type and sub-type values as
 * TranslateChatCommandBuilder and differs only in the empty names.
 */
using System.Threading.Tasks;
using WELVIZO.Services.Chat;
using WELVIZO.ViewModels.Chat;
using Newtonsoft.Json;

namespace WELVIZO.Commands.Chat
{
    public class ResetChatTranslationCommandBuilder : AsyncGuardedCommandBuilder
    {
        readonly IChatMessageService _chatMessageService;
        readonly ChatViewModel _chatViewModel;

        public ResetChatTranslationCommandBuilder(IChatMessageService chatMessageService, ChatViewModel chatViewModel)
        {
            _chatMessageService = chatMessageService;
            _chatViewModel = chatViewModel;
        }

        protected override async Task ExecuteCommandAction()
        {
            var resetTranslationChatMessage = new ResetTranslationChatMessage();
            var resetResponse = await _chatMessageService.SendMessageRequest(JsonConvert.SerializeObject(resetTranslationChatMessage));

            if (resetResponse.IsSuccess)
            {
                // The chained assignment empties both properties so the view model matches the
                // cleared state; if the send fails, both keep their earlier values.
                _chatViewModel.CustomerLanguage = _chatViewModel.OperatorLanguage = string.Empty;
            }
        }

        private class ResetTranslationChatMessage
        {
            [JsonProperty("message_type")] public int MessageType { get; set; } = 3;
            [JsonProperty("message_sub_type")] public int MessageSubType { get; set; } = 131;
            /// <summary>
            /// This value is itself JSON text, so SerializeObject writes it as an escaped string
            /// inside the outer object rather than as a nested object.
            /// </summary>
            [JsonProperty("message")] public string Message { get; set; } = "{\"/set_language\":[{\"oper\":\"\"},{\"cust\":\"\"}]}";
        }
    }
}
