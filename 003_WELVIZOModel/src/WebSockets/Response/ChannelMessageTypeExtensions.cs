namespace WELVIZO.Model.WebSockets.Response
{
    /// <summary>
    /// Maps a visitor chat message's server type and sub type to how the chat shows it: events
    /// and system messages apart, then the current operator's own messages and attachments
    /// against everybody else's.
    /// </summary>
    public static class ChannelMessageTypeExtensions
    {
        public const int EventMessageType = 2;
        public const int SystemMessageType = 3;
        public const int AttachmentMessageSubType = 67;

        public static ChannelMessageType BuildChannelMessageType(this int messageType, int messageSubType, string authorOperatorId, string currentOperatorId)
        {
            if (messageType == SystemMessageType)
            {
                return ChannelMessageType.System;
            }

            if (messageType == EventMessageType)
            {
                return ChannelMessageType.Event;
            }

            var isMine = !string.IsNullOrEmpty(authorOperatorId) && authorOperatorId == currentOperatorId;
            if (messageSubType == AttachmentMessageSubType)
            {
                return isMine ? ChannelMessageType.MineAttachment : ChannelMessageType.OthersAttachment;
            }

            return isMine ? ChannelMessageType.Mine : ChannelMessageType.Others;
        }
    }
}
