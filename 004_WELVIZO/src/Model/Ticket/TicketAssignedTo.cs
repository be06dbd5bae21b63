/*
 * Pairs an Id with a display Value; ToString returns Value, or empty when null.
 */
namespace WELVIZO.Model.Ticket
{
    public class TicketAssignedTo
    {
        public string Id { get; set; }
        public string Value { get; set; }

        public override string ToString()
        {
            return Value ?? string.Empty;
        }
    }
}
