/*
 * Builds a guarded async command that, when run, serializes two system chat messages to JSON and
 * sends them one after the other through the chat message service. The second send starts only
 * after the first has completed.
 */
using WELVIZO.Model.WebSockets.Response;
using WELVIZO.Services.Chat;
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace WELVIZO.Commands.Chat.File
{
    /// <summary>
    /// Asks the other side for a file by posting two chat messages, both system messages with
    /// different sub types.
    /// </summary>
    public class RequestFileCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly IChatMessageService _chatMessageService;

        public RequestFileCommandBuilder(IChatMessageService chatMessageService)
        {
            _chatMessageService = chatMessageService;
        }

        protected override async Task ExecuteCommandAction()
        {
            var requestFileChatMessage = new RequestFileChatMessage
            {
                Message = "File request sent",
                MessageSubType = 65,
                MessageType = ChannelMessageTypeExtensions.SystemMessageType
            };

            var secondRequestFileChatMessage = new RequestFileChatMessage
            {
                Message = "/file_request",
                MessageSubType = 131,
                MessageType = ChannelMessageTypeExtensions.SystemMessageType
            };

            // The sends are awaited in order, so the plain text message goes out before the
            // slash-prefixed one. If the first send throws, the second is never sent.
            await _chatMessageService.SendMessageRequest(JsonConvert.SerializeObject(requestFileChatMessage));
            await _chatMessageService.SendMessageRequest(JsonConvert.SerializeObject(secondRequestFileChatMessage));
        }

        /// <summary>
        /// Private payload shape whose JsonProperty attributes fix the snake_case keys in the
        /// serialized JSON. Both initializers above overwrite its property defaults.
        /// </summary>
        private class RequestFileChatMessage
        {
            [JsonProperty("message")]
            public string Message { get; set; }

            [JsonProperty("message_sub_type")]
            public int MessageSubType { get; set; } = 65;

            [JsonProperty("message_type")]
            public int MessageType { get; set; } = 5;
        }
    }
}
