namespace WELVIZO.Model.WebSockets
{
    /// <summary>
    /// Names message payload kinds; Text is 0 and therefore the default.
    /// </summary>
    public enum MessageContentType
    {
        Text,
        Image,
        Video,
        Attachment
    }
}
