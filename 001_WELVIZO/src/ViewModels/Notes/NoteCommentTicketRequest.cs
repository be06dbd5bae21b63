using WELVIZO.RestApi.Model.Requests;

namespace WELVIZO.ViewModels.Notes
{
    /// <summary>
    /// A note an operator adds to a ticket.
    /// </summary>
    public class NoteCommentTicketRequest : CommentTicketRequest
    {
        public override string CommentType => "note";
    }
}
