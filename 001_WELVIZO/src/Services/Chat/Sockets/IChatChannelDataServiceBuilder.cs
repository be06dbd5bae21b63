/*
 * Builds a chat channel data service from a socket, given the shared concurrent map of active
 * channels keyed by string.
 */
using Fenix;
using WELVIZO.Model.Utilities;
using System.Collections.Concurrent;

namespace WELVIZO.Services.Chat.Sockets
{
    public interface IChatChannelDataServiceBuilder
    {
        Response<ChatChannelDataService> Build(Socket socket, ConcurrentDictionary<string, ChatChannelDataService> activeChannels);
    }
}
