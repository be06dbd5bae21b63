namespace WELVIZO.Model.WebSockets.Response
{
    /// <summary>
    /// Sets System to 0 explicitly and numbers every later member by position, ending with Banner
    /// at 21. Inserting a member mid-list shifts every following value.
    /// </summary>
    public enum ChannelMessageType
    {
        System = 0,
        Sent,
        Received,
        Typing,
        Whisper,
        ReceivedClient,
        SentByOperator,
        ReceivedByOperator,
        FromOperator,
        ToOperator,
        IncomingMessage,
        OutgoingMessage,
        LeaveChatHeader,
        PassedOverChatHeader,
        Undefined,
        Operator,
        Mine,
        Others,
        MineAttachment,
        OthersAttachment,
        Event,
        Banner
    }
}
