namespace WELVIZO.Model
{
    /// <summary>
    /// Lists operator-side chat states with implicit values 0 to 11; NotStarted (0) is the default
    /// value.
    /// </summary>
    public enum OperatorChatState
    {
        NotStarted,
        Whisper,
        WaitingForAccept,
        AssignedToMe,
        NotAssigned,
        AwaitingAccept,
        AssignedOtherOperator,
        AssignedCurrentOperator,
        AssignedOnJoin,
        Active,
        Accepted,
        PendingAccepted
    }
}
