/*
 * Navigation data: the chat's id and the preferred email address.
 */
namespace WELVIZO.Model
{
    public class ChatTranscriptionNavigationData
    {
        public string ChatId { get; set; }

        public string PreferredEmail { get; set; }
    }
}
