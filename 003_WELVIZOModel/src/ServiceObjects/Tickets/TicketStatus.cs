namespace WELVIZO.Model.ServiceObjects.Tickets
{
    /// <summary>
    /// Declares ticket states out of numeric order, with Closed = 1. WaitingFeedback and
    /// WaitingForResponse alias 3, and ResponseReceived aliases 4.
    /// </summary>
    public enum TicketStatus
    {
        Open = 0,
        FeedbackReceived = 4,
        CommentAdded = 5,
        Working = 2,
        WaitingForFeedback = 3,
        Closed = 1,
        WaitingFeedback = WaitingForFeedback,
        ResponseReceived = FeedbackReceived,
        WaitingForResponse = WaitingForFeedback
    }
}
