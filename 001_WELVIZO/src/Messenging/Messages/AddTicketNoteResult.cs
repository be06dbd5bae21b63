/*
 * Messenger payloads that report the text of a note added to a ticket or a call log. Subscribers
 * read IsSuccess, which is derived from that text. Call-log results also carry a Duration that is
 * set after construction.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages
{
    public class AddNoteResult : MvxMessage
    {
        public AddNoteResult(object sender, string noteContent) : base(sender)
        {
            NoteContent = noteContent;
        }

        public string NoteContent { get; set; }

        /// <summary>
        /// Null, empty or whitespace-only content counts as failure.
        /// </summary>
        public bool IsSuccess => !string.IsNullOrWhiteSpace(NoteContent);
    }

    public class AddTicketNoteResult : AddNoteResult
    {
        public AddTicketNoteResult(object sender, string noteContent) : base(sender, noteContent)
        {
        }
    }

    public class AddCallLogNoteResult : AddNoteResult
    {
        public AddCallLogNoteResult(object sender, string noteContent) : base(sender, noteContent)
        {
        }

        public int Duration { get; set; }
    }
}
