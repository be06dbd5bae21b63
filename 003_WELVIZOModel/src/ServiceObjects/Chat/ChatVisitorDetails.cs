/*
 * Flattens a visitor's live chat and the visitor's own fields into one plain object with no JSON
 * mapping, so whoever builds it sets each property by hand. The chat state appears twice: as text
 * in ChatState and as a number in ChatStateId.
 */
using WELVIZO.Model.ServiceObjects.People;

namespace WELVIZO.Model.ServiceObjects.Chat
{
    /// <summary>
    /// The live chat of a visitor, read from the visitor's details.
    /// </summary>
    public class ChatVisitorDetails
    {
        public int OperatorId { get; set; }

        public string ChatState { get; set; }

        public string ChatSessionId { get; set; }

        public int ChatStateId { get; set; }

        public string VisitorId { get; set; }

        public string VisitorFullName { get; set; }

        public string VisitorEmail { get; set; }

        public PersonStatus VisitorStatus { get; set; }

        public string VisitorHostName { get; set; }

        public string VisitorImageUrl { get; set; }

        public string VisitorIpAddress { get; set; }

        public string VisitorCountryCode { get; set; }
    }
}
