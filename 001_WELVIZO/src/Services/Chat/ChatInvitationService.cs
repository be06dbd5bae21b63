/*
 * Keeps the client-side messages shown before a chat exists, all in the InvitationMessages list.
 * SetupStartMessages replaces the list with one banner made locally. InviteVisitor posts an
 * invitation to the server and appends it as the operator's own message only when the server
 * accepts it. OnChatEnded empties the list. Observers of the list receive each of these steps as a
 * DynamicData change set.
 */
using System;
using System.Threading.Tasks;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets;
using WELVIZO.Model.WebSockets.Response;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services.Chat.Sockets;
using WELVIZO.Services.Rest;
using DynamicData;

namespace WELVIZO.Services.Chat
{
    /// <summary>
    /// The messages of a chat that has not started yet: a banner inviting the operator to write,
    /// and the invitations the operator sent to the visitor. They are dropped when the chat ends.
    /// </summary>
    public class ChatInvitationService
    {
        private readonly IRestService _restService;

        public ChatInvitationService(IRestService restService)
        {
            _restService = restService;
        }

        /// <summary>
        /// Views connect to this SourceList, so every edit below reaches them without a reload.
        /// </summary>
        public SourceList<ChatMessageChannelResponse> InvitationMessages { get; } = new SourceList<ChatMessageChannelResponse>();

        public Task SetupStartMessages(string visitorId, Agent currentOperator)
        {
            // Clear and Add run inside one Edit, so observers get a single change set and never
            // see an empty list in between. Calling this twice still leaves exactly one banner.
            InvitationMessages.Edit(list =>
            {
                list.Clear();
                // The banner gets a fresh GUID as its id and is flagged IsClientSideMessage,
                // because it never comes from the server.
                list.Add(new ChatMessageChannelResponse
                {
                    MessageId = Guid.NewGuid().ToString(),
                    IsClientSideMessage = true,
                    MessageType = ChannelMessageType.Banner,
                    CreatedDate = DateTime.UtcNow,
                    AuthorId = currentOperator.Id,
                    AuthorFullName = currentOperator.Fullname,
                    MessageContent = ChatChannelDataService.ParseMessageContent("The visitor is not in a chat. Send a message to invite the visitor.")
                });
            });
            return Task.CompletedTask;
        }

        public async Task<Response> InviteVisitor(string visitorId, Agent currentOperator, string message)
        {
            // The server answers with the sent message inside a status envelope.
            // BuildApplicationResponse turns a not-ok status into a failed Response.
            var response = await _restService.Execute<IChatApi, ApiResponseWithStatus<ChatMessageItemResponse>>(api =>
                api.SendChatInvitation(new InviteUserToChatRequest { VisitorId = visitorId, Message = message }, default));
            var result = response.BuildApplicationResponse();
            if (result.IsSuccess)
            {
                // On failure nothing is added, so the list holds only invitations the server
                // accepted. The server's message id is used when present, otherwise a local GUID.
                InvitationMessages.Add(new ChatMessageChannelResponse
                {
                    MessageId = result.Results?.MessageId ?? Guid.NewGuid().ToString(),
                    MessageType = ChannelMessageType.Mine,
                    CreatedDate = DateTime.UtcNow,
                    AuthorId = currentOperator.Id,
                    AuthorFullName = currentOperator.Fullname,
                    AuthorImageUrl = currentOperator.ImageUrl,
                    MessageContent = ChatChannelDataService.ParseMessageContent(message)
                });
            }

            return result;
        }

        public void OnChatEnded(BusStatusMessageResponse chatEnded)
        {
            // Removes the banner as well as every invitation.
            InvitationMessages.Clear();
        }
    }
}
