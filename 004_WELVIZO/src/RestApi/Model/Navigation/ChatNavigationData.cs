using WELVIZO.Model.People;

namespace WELVIZO.RestApi.Model.Navigation
{
    /// <summary>
    /// Opens the chat with a visitor: who the visitor is, the signed-in operator and the
    /// operator the chat is assigned to ("0" while nobody accepted it).
    /// </summary>
    public class ChatNavigationData
    {
        public PersonAdapter Person { get; set; }

        public string OperatorId { get; set; }

        public string ChatOperatorId { get; set; }

        public string SelectedFilterId { get; set; }

        public bool HasLaunchedFromPush { get; set; }
    }
}
