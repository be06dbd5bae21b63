namespace WELVIZO.Model.ServiceObjects.People
{
    /// <summary>
    /// Numbers visitor chat states from 1, so default(VisitorChatState), which is 0, matches no
    /// named member.
    /// </summary>
    public enum VisitorChatState
    {
        WaitingForChatToBeAccepted = 1,
        WaitingForResponseFromOperator = 2,
        ReceivedResponseFromOperator = 3,
        Disconnected = 4,
        NoChattingActivity = 5,
        InvitedToChatByTheSystem = 6,
        Whisper = 7,
    }
}
