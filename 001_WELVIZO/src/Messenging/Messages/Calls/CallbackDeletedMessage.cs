namespace WELVIZO.Messenging.Messages.Calls
{
    /// <summary>
    /// A call-back was deleted with a note; the note dialog closes as for any added note.
    /// </summary>
    public class CallbackDeletedMessage : AddNoteResult
    {
        public CallbackDeletedMessage(object sender, string callbackId) : base(sender, callbackId)
        {
        }

        public string CallbackId => NoteContent;
    }
}
