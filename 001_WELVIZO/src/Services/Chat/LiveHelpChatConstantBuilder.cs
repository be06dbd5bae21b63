/*
 * Builds channel names from chat or operator ids and provides the fixed topic strings used on the
 * chat bus.
 */
namespace WELVIZO.Services.Chat
{
    public static class LiveHelpChatConstantBuilder
    {
        public static string BuildClientChannelName(string chatId)
        {
            return "chat_session:" + chatId;
        }

        public static string BuildOperatorChannelName(string fromOperator, string toOperator)
        {
            // Order matters: ids a and b give "operator_chat_session:a_b", which differs from
            // "operator_chat_session:b_a".
            return "operator_chat_session:" + fromOperator + "_" + toOperator;
        }

        public static string MessageReceivedTopic => "message:received";

        public static string MessageSentTopic => "message:sent";

        public static string WhisperReceivedTopic => "whisper:received";

        public static string MessageBusStatusTopic => "bus:status";

        /// <summary>
        /// This is an assignable static field, not a get-only property like the other topics, so
        /// any code can change it at runtime.
        /// </summary>
        public static string MessageReadTopic = "message:read";
    }
}
