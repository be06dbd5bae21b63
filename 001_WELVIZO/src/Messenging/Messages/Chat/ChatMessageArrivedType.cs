/*
 * Separates loaded history messages from new ones; Incoming shares NewMessage's value.
 */
namespace WELVIZO.Messenging.Messages.Chat
{
    public enum ChatMessageArrivedType
    {
        OldHistoryMessage = 0,
        NewMessage = 1,
        Incoming = NewMessage,
    }
}
