using WELVIZO.Model.ServiceObjects.People;

namespace WELVIZO.Model.WebSockets.Request
{
    /// <summary>
    /// Joining the chat between two operators; its id is both ids, sender first, as in the topic.
    /// </summary>
    public class OperatorChatChannelJoinRequest
    {
        public OperatorChatChannelJoinRequest(Agent fromAgent, Agent toAgent, string jwtAccessToken)
        {
            FromAgent = fromAgent;
            ToAgent = toAgent;
            JwtAccessToken = jwtAccessToken;
        }

        public Agent FromAgent { get; }

        public Agent ToAgent { get; }

        public string JwtAccessToken { get; }

        public string ChatId => FromAgent.Id + "_" + ToAgent.Id;
    }
}
