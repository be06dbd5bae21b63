/*
 * A messenger message announcing that an agent was selected, carrying that agent's id as a string.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Notifications
{
    public class AgentSelectedMessage : MvxMessage
    {
        public AgentSelectedMessage(object sender, string agentId) : base(sender)
        {
            AgentId = agentId;
        }

        public string AgentId { get; }
    }
}
