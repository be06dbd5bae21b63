/*
 * Turns chat translation on. It builds a set-language command from the operator's and customer's
 * language names in SelectedTranslationCountries and sends it through the chat service as a raw
 * message request. On success it stores both names on the shared ChatViewModel.
 * ResetChatTranslationCommandBuilder sends the same message type with empty names.
 */
using System.Threading.Tasks;
using WELVIZO.Model;
using WELVIZO.Services.Chat;
using WELVIZO.ViewModels.Chat;
using Newtonsoft.Json;

namespace WELVIZO.Commands.Chat.Translate
{
    public class TranslateChatCommandBuilder : AsyncGuardedCommandBuilder<SelectedTranslationCountries>
    {
        readonly IChatMessageService _chatMessageService;
        readonly ChatViewModel _chatViewModel;

        public TranslateChatCommandBuilder(IChatMessageService chatMessageService, ChatViewModel chatViewModel)
        {
            _chatMessageService = chatMessageService;
            _chatViewModel = chatViewModel;
        }

        protected override async Task ExecuteCommandAction(SelectedTranslationCountries item)
        {
            // Doubled braces are literal braces in the interpolated string. For example, names
            // "en" and "de" give {"/set_language":[{"oper":"en"},{"cust":"de"}]}.
            var setTranslationChatMessage = new SetTranslationChatMessage
            {
                Message =
                    $"{{\"/set_language\":[{{\"oper\":\"{item.MyLanguage.Name}\"}},{{\"cust\":\"{item.CustomerLanguage.Name}\"}}]}}"
            };
            var translateResponse = await _chatMessageService.SendMessageRequest(JsonConvert.SerializeObject(setTranslationChatMessage));

            // If the send fails, the view model keeps its earlier languages.
            if (translateResponse.IsSuccess)
            {
                _chatViewModel.OperatorLanguage = item.MyLanguage.Name;
                _chatViewModel.CustomerLanguage = item.CustomerLanguage.Name;
            }
        }

        private class SetTranslationChatMessage
        {
            [JsonProperty("message_type")] public int MessageType { get; set; } = 3;
            [JsonProperty("message_sub_type")] public int MessageSubType { get; set; } = 131;
            /// <summary>
            /// Message has no default and is set only when ExecuteCommandAction builds the command.
            /// </summary>
            [JsonProperty("message")] public string Message { get; set; }
        }
    }
}
