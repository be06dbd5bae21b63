namespace WELVIZO.Model.ServiceObjects.People
{
    /// <summary>
    /// Defines visitor presence; InChat aliases Chatting (0) and Offline aliases Disconnected (2).
    /// </summary>
    public enum PersonStatus
    {
        Chatting = 0,
        Browsing = 1,
        Disconnected = 2,
        Departed = 3,
        InChat = Chatting,
        Offline = Disconnected,
        Away = 4
    }
}
