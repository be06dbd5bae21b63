/*
 * Immutable set of values for joining a chat channel: chat id, access token and operator id, all
 * fixed at construction.
 */
namespace WELVIZO.Model.WebSockets.Request
{
    public class ChatChannelJoinRequest
    {
        public ChatChannelJoinRequest(string chatId, string jwtAccessToken, string operatorId)
        {
            ChatId = chatId;
            JwtAccessToken = jwtAccessToken;
            OperatorId = operatorId;
        }

        public string ChatId { get; }

        public string JwtAccessToken { get; }

        public string OperatorId { get; }
    }
}
