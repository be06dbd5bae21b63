namespace WELVIZO.Model.ServiceObjects.Tickets
{
    /// <summary>
    /// One named line of the ticket details section.
    /// </summary>
    public class TicketDetailsProperty
    {
        public string Name { get; set; }

        public string Content { get; set; }
    }
}
