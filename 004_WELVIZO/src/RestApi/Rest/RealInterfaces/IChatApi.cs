/*
 * Refit interface for chat actions and history: accepting, transferring and ending chats,
 * invitations, transcripts, operator-to-operator messages and SMS proactive invitations. Route
 * placeholders take the parameter of the same name. Other simple parameters become query values
 * under their alias, and [Body] parameters are sent as the request body. Most calls take an
 * optional cancellation token.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.RestApi.Model.Requests;
using Refit;

namespace WELVIZO.RestApi.Rest.RealInterfaces
{
    public interface IChatApi
    {
        /// <summary>
        /// The target operator and department go out as "operator_id" and "department_id" query
        /// values, not in a body.
        /// </summary>
        [Post("/api/chat/{chatId}/transfer")]
        Task<ApiResponseWithStatus> TransferChat(string chatId, [AliasAs("operator_id")] string transferedToId, [AliasAs("department_id")] string departmetnId, CancellationToken cancellationToken = default);

        [Post("/api/chat/{chatId}/accept")]
        Task<ApiResponseWithStatus> AcceptChat(string chatId, CancellationToken cancellationToken = default);

        [Post("/api/chat/invite")]
        Task<ApiResponseWithStatus<ChatMessageItemResponse>> SendChatInvitation([Body] InviteUserToChatRequest inviteUserToChatRequest, CancellationToken cancellationToken = default);

        /// <summary>
        /// The limit and the "ending_message_id" travel as query values and select which page of
        /// the visitor's history comes back.
        /// </summary>
        [Get("/api/visitor/{id}/chat_history")]
        Task<LHApiResponse<ChatMessageListResponse>> GetChatHistory(string id, int limit, [AliasAs("ending_message_id")] int endingMessageId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Same paging values, for the conversation between the operators named by "operator_from"
        /// and "operator_to".
        /// </summary>
        [Get("/api/operator_chat/history")]
        Task<LHApiResponse<OperatorHistoryChatMessageResponse>> GetOperatorChatHistory([AliasAs("operator_from")] string operatorFrom, [AliasAs("operator_to")] string operatorTo, int limit, [AliasAs("ending_message_id")] int endingMessageId, CancellationToken cancellationToken = default);

        /// <summary>
        /// Returns a plain Task, so no response body is read.
        /// </summary>
        [Post("/api/operator_chat/read")]
        Task ReadMessage([Body] ReadChatMessageRequest readChatMessageRequest, CancellationToken cancellationToken = default);

        [Get("/api/chat/{id}/history")]
        Task<LHApiResponse<ChatMessageListResponse>> GetAllChatHistory(string id, CancellationToken cancellationToken = default);

        [Post("/api/chat/{id}/end")]
        Task<ApiResponseWithStatus> EndChat(string id, CancellationToken cancellationToken = default);

        /// <summary>
        /// Same route as EndChat, with an added "delay_sec" query value.
        /// </summary>
        [Post("/api/chat/{id}/end")]
        Task<ApiResponseWithStatus> EndChatWithDelay(string id, [AliasAs("delay_sec")] int delaySec, CancellationToken cancellationToken = default);

        /// <summary>
        /// Also a plain Task, so success is known only from the call not throwing.
        /// </summary>
        [Post("/api/chat/{chatId}/transcript")]
        Task TranscriptChat(string chatId, [Body] TranscriptChatRequest transcriptChatRequest, CancellationToken cancellationToken = default);

        [Get("/api/chat/proactive_invitation/sms_numbers")]
        Task<ApiResponseWithStatus<IEnumerable<string>>> GetProactiveInvitationSmsNumbers(CancellationToken cancellationToken = default);

        [Post("/api/chat/proactive_invitation/sms")]
        Task ProactiveInvite([Body] ProactiveInviteChatRequest proactiveInviteChatRequest, CancellationToken cancellationToken = default);
    }
}
