/*
 * Creates a client chat channel service for one join request and registers it in the shared
 * active-channel map, refusing a chat id that is already present.
 */
using System.Collections.Concurrent;
using Fenix;
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets.Request;

namespace WELVIZO.Services.Chat.Sockets
{
    public class ClientChatChannelDataServiceBuilder : IChatChannelDataServiceBuilder
    {
        private readonly ChatChannelJoinRequest _chatChannelJoinRequest;

        public ClientChatChannelDataServiceBuilder(ChatChannelJoinRequest chatChannelJoinRequest)
        {
            _chatChannelJoinRequest = chatChannelJoinRequest;
        }

        public Response<ChatChannelDataService> Build(Socket socket, ConcurrentDictionary<string, ChatChannelDataService> activeChannels)
        {
            // A null ChatId is looked up as the empty string, so it is rejected only if an
            // empty-string key is already registered.
            if (activeChannels.ContainsKey(_chatChannelJoinRequest.ChatId ?? string.Empty))
            {
                return new Response<ChatChannelDataService>().AddErrorMessage("You have already joined to the requested chat.");
            }

            // A null last-message id is passed, so the channel's join parameters carry no last
            // message.
            var channel = ClientChatChannelDataService.Build(socket, _chatChannelJoinRequest, null);
            // The service is added to the map before it has joined; joining is left to the caller.
            activeChannels.TryAdd(_chatChannelJoinRequest.ChatId, channel);

            return new Response<ChatChannelDataService>(channel);
        }
    }
}
