using System;
using System.Linq;
using System.ComponentModel;
using WELVIZO.Model.Annotations;
using WELVIZO.Model.WebSockets.Response;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;

namespace WELVIZO.Model.WebSockets
{
    /// <summary>
    /// Model for message created from chat
    /// </summary>
    public class ChatMessageChannelResponse : INotifyPropertyChanged
    {
        private bool _hasMessageBeenRead;

        public ChatMessageChannelResponse()
        {
        }

        /// <summary>
        /// Copies every field of the source message. Only client-side messages have CreatedDate
        /// shifted by dateOffset, e.g. 10:00 with an offset of +02:00 becomes 12:00; server
        /// messages keep the source date.
        /// </summary>
        public ChatMessageChannelResponse(ChatMessageChannelResponse message, TimeSpan dateOffset)
        {
            MessageId = message.MessageId;
            MessageContent = message.MessageContent;
            AuthorFullName = message.AuthorFullName;
            AuthorImageUrl = message.AuthorImageUrl;
            AuthorId = message.AuthorId;
            CreatedDate = message.CreatedDate;
            IsClientSideMessage = message.IsClientSideMessage;
            MessageType = message.MessageType;
            // Goes through the setter, but a new instance has no subscribers yet, so no change
            // event is raised here.
            HasMessageBeenRead = message.HasMessageBeenRead;
            if (IsClientSideMessage)
            {
                CreatedDate = CreatedDate.Add(dateOffset);
            }
        }

        /// <summary>
        /// Unique Id of message
        /// </summary>
        public string MessageId { get; set; }

        /// <summary>
        /// Returns the text content of the message, or an empty string when there is none
        /// </summary>
        public string Content
        {
            get
            {
                // Never returns null, so bindings always get a string.
                return MessageContent?.TextContent ?? string.Empty;
            }
        }

        /// <summary>
        /// FullName of the author
        /// </summary>
        public string AuthorFullName { get; set; }

        /// <summary>
        /// URL of image associated with author
        /// </summary>
        public string AuthorImageUrl { get; set; }

        /// <summary>
        /// MessageContent of the message
        /// </summary>
        public MessageContent MessageContent { get; set; }

        /// <summary>
        /// Id of Author
        /// </summary>
        public string AuthorId { get; set; }

        /// <summary>
        /// Date and time of the message. For ClientSideMessages also includes timezoneOffset
        /// </summary>
        public DateTime CreatedDate { get; set; }

        /// <summary>
        /// Any message created from the client-side is marked with this property
        /// </summary>
        public bool IsClientSideMessage { get; set; }

        public ChannelMessageType MessageType { get; set; }

        /// <summary>
        /// Indicates whether this message has been read
        /// </summary>
        public bool HasMessageBeenRead
        {
            get
            {
                return _hasMessageBeenRead;
            }
            set
            {
                // Raises the event only on a real change, so repeated assignments of the same
                // value cause no view updates.
                if (_hasMessageBeenRead != value)
                {
                    _hasMessageBeenRead = value;
                    OnPropertyChanged(nameof(HasMessageBeenRead));
                }
            }
        }

        /// <summary>
        /// Equality uses only MessageId and ignores content and dates, so a copy with a shifted
        /// date still equals its source. The other message must have a non-null MessageId.
        /// </summary>
        public override bool Equals(object obj)
        {
            var message = (obj as ChatMessageChannelResponse);
            return message != null && message.MessageId.Equals(MessageId);
        }

        /// <summary>
        /// Matches Equals, so hash sets and dictionaries treat messages with the same MessageId as
        /// one entry. Don't change MessageId while the message is stored in one.
        /// </summary>
        public override int GetHashCode()
        {
            return MessageId.GetHashCode();
        }


        public event PropertyChangedEventHandler PropertyChanged;
        [NotifyPropertyChangedInvocator]
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
