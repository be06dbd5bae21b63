using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages.Chat
{
    public class CannedResponseRequestMvxMessage : MvxMessage
    {
        public CannedResponseRequestMvxMessage(string content, object sender) : base(sender)
        {
            Content = content;
        }

        /// <summary>
        /// The text to put into the chat's message box.
        /// </summary>
        public string Content { get; }
    }
}
