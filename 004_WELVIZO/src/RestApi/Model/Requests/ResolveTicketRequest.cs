namespace WELVIZO.RestApi.Model.Requests
{
    /// <summary>
    /// The closing comment that resolves a ticket.
    /// </summary>
    public class ResolveTicketRequest : CommentTicketRequest
    {
        public override string CommentType => "closed";
    }
}
