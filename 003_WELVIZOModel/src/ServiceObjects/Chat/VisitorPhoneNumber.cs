namespace WELVIZO.Model.ServiceObjects.Chat
{
    /// <summary>
    /// A number SMS invitations can be sent from.
    /// </summary>
    public class VisitorPhoneNumber
    {
        public string PhoneNumber { get; set; }
    }
}
