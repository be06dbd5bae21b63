using WELVIZO.Model.ServiceObjects.People;

namespace WELVIZO.RestApi.Model.Navigation
{
    /// <summary>
    /// Opens the chat with another operator, given as the agent or, from a push, by id alone.
    /// </summary>
    public class OperatorChatNavigationData
    {
        public Agent TargetOperator { get; set; }

        public string TargetOperatorId { get; set; }

        public bool HasLaunchedFromPush { get; set; }
    }
}
