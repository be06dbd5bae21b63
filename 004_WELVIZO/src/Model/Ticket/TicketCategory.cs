/*
 * Category option whose ToString shows its Value, or an empty string when Value is null.
 */
namespace WELVIZO.Model.Ticket
{
    public class TicketCategory
    {
        public string Id { get; set; }
        public string Value { get; set; }

        public override string ToString()
        {
            return Value ?? string.Empty;
        }
    }
}
