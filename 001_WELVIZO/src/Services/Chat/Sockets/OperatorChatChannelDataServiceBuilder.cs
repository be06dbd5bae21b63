/*
 * Creates an operator-to-operator channel service for one join request and registers it in the
 * shared active-channel map under the request's chat id, refusing ids already registered.
 */
using System.Collections.Concurrent;
using Fenix;
using WELVIZO.Model.Utilities;
using WELVIZO.Model.WebSockets.Request;

namespace WELVIZO.Services.Chat.Sockets
{
    public class OperatorChatChannelDataServiceBuilder : IChatChannelDataServiceBuilder
    {
        private readonly OperatorChatChannelJoinRequest _operatorChatChannelJoinRequest;
        public OperatorChatChannelDataServiceBuilder(OperatorChatChannelJoinRequest operatorChatChannelJoinRequest)
        {
            _operatorChatChannelJoinRequest = operatorChatChannelJoinRequest;
        }

        public Response<ChatChannelDataService> Build(Socket socket, ConcurrentDictionary<string, ChatChannelDataService> activeChannels)
        {
            // A null ChatId is looked up as the empty string; a present key returns the "already
            // joined" error without building anything.
            if (activeChannels.ContainsKey(_operatorChatChannelJoinRequest.ChatId ?? string.Empty))
            {
                return new Response<ChatChannelDataService>().AddErrorMessage("You have already joined to the requested chat.");
            }

            // The service is built and added to the map before it has joined; the caller joins it
            // afterwards.
            var channel = OperatorChatChannelDataService.Build(socket, _operatorChatChannelJoinRequest);
            activeChannels.TryAdd(_operatorChatChannelJoinRequest.ChatId, channel);

            return new Response<ChatChannelDataService>(channel);
        }
    }
}
