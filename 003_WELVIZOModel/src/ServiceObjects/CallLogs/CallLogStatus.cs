namespace WELVIZO.Model.ServiceObjects.CallLogs
{
    /// <summary>
    /// Uses values spaced by ten; aliases reuse those numbers, so Closed, CallClosed and
    /// CALLBACK_CLOSED all equal 40 and convert to the same name.
    /// </summary>
    public enum CallLogStatus
    {
        Pending = 0,
        Open = 10,
        Escalated = 20,
        Assigned = 30,
        Closed = 40,
        Waiting = Pending,
        CallClosed = Closed,
        CALLBACK_PENDING = Pending,
        CALLBACK_OPEN = Open,
        CALLBACK_ESCALATED = Escalated,
        CALLBACK_ASSIGNED = Assigned,
        CALLBACK_CLOSED = Closed
    }
}
