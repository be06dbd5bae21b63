/*
 * Builds the display text for a chat message. Text messages pass through as they are, while
 * attachment messages become an HTML sentence with a link, which is then parsed into a spanned
 * string.
 */
using System;
using System.Globalization;
using System.Net;
using Android.OS;
using Android.Text;
using WELVIZO.Model.WebSockets;
using WELVIZO.Model.WebSockets.Response;
using MvvmCross.Converters;

namespace WELVIZO.Droid.Common.ValueConverters.Chat
{
    public class ChatMessageContentToAttributedTextValueConverter : MvxValueConverter<ChatMessageChannelResponse, ISpanned>
    {
        protected override ISpanned Convert(ChatMessageChannelResponse value, Type targetType, object parameter, CultureInfo culture)
        {
            var messageContent = value.MessageContent;

            // Text content skips HTML parsing, so any markup in Content is shown literally.
            if (messageContent.ContentType == MessageContentType.Text)
                return new SpannedString(value.Content);

            // Operator and whisper messages are worded as sent by the viewer, and other messages
            // name the author, HTML-encoded so that "&" becomes "&amp;".
            var startMessage = value.MessageType == ChannelMessageType.Operator || value.MessageType == ChannelMessageType.Whisper
                ? $"You have sent an attachment - "
                : $"{WebUtility.HtmlEncode(value.AuthorFullName)} have sent an attachment - ";

            // For example, author "A&B" with no attachment name gives "A&amp;B have sent an
            // attachment - <a href='url'>attachment</a>".
            var completeMessage = $"{startMessage}" +
                     $"<a href='{WebUtility.HtmlEncode(messageContent.AttachmentUrl)}'>" +
                     $"{(string.IsNullOrEmpty(messageContent.AttachmentName) ? "attachment" : WebUtility.HtmlEncode(messageContent.AttachmentName))}</a>";

            // API 24 and up use the flags overload in legacy mode, and older versions use the
            // single-argument overload.
            return (int)Build.VERSION.SdkInt >= 24 ? Html.FromHtml(completeMessage, FromHtmlOptions.ModeLegacy) : Html.FromHtml(completeMessage);
        }
    }
}
