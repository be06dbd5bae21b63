namespace WELVIZO.Model.WebSockets
{
    /// <summary>
    /// A chat message's content: its text, and the attachment it links to if any.
    /// </summary>
    public class MessageContent
    {
        public string TextContent { get; set; }

        public string AttachmentUrl { get; set; }

        public string AttachmentName { get; set; }

        public MessageContentType ContentType { get; set; }
    }
}
