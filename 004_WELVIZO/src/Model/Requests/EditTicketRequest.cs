/*
 * Plain holder for a ticket edit: the ticket id, new subject and new problem text.
 */
namespace WELVIZO.Model.Requests
{
    public class EditTicketRequest
    {
        public string Id { get; set; }
        public string Subject { get; set; }
        public string Problem { get; set; }
    }
}
