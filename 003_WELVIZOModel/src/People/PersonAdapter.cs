/*
 * Converts a page visitor or an agent into the single PersonAdapter shape. Each constructor copies
 * only the fields its source has and leaves the rest null.
 */
using WELVIZO.Model.ServiceObjects.People;

namespace WELVIZO.Model.People
{
    /// <summary>
    /// One shape for a person shown on the chat and visitor screens, whatever the source.
    /// </summary>
    public class PersonAdapter
    {
        public PersonAdapter()
        {
        }

        /// <summary>
        /// Dereferences visitor directly, so visitor must not be null. Email, ImageUrl and the
        /// address fields stay null.
        /// </summary>
        public PersonAdapter(PageVisitor visitor)
        {
            Id = visitor.Id;
            FullName = visitor.FullName;
            ChatSessionId = visitor.ChatSessionId;
            Status = visitor.CurrentStatus;
        }

        public PersonAdapter(Agent agent)
        {
            Id = agent?.Id;
            FullName = agent?.Fullname;
            Email = agent?.Email;
            ImageUrl = agent?.ImageUrl;
            // An explicit agent status wins; otherwise IsOnline decides. For example, Status null
            // with IsOnline true gives Browsing, and a null agent gives Offline.
            Status = agent?.Status ?? (agent?.IsOnline == true ? PersonStatus.Browsing : PersonStatus.Offline);
        }

        public string Id { get; set; }

        public string FullName { get; set; }

        public string ChatSessionId { get; set; }

        public PersonStatus Status { get; set; }

        public string CountryCode { get; set; }

        public string Email { get; set; }

        public string HostName { get; set; }

        public string IpAddress { get; set; }

        public string ImageUrl { get; set; }
    }
}
