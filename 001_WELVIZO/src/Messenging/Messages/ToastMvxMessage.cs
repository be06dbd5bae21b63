using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages
{
    /// <summary>
    /// A short text shown to the user for a moment.
    /// </summary>
    public class ToastMvxMessage : MvxMessage
    {
        public enum ToastStyle
        {
            Information,
            Error
        }

        public ToastMvxMessage(object sender, string content) : base(sender)
        {
            Content = content;
        }

        public string Content { get; }

        public ToastStyle Style { get; set; } = ToastStyle.Information;
    }
}
