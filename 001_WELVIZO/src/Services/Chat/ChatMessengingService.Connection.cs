using Fenix;

namespace WELVIZO.Services.Chat
{
    public partial class ChatMessengingService
    {
        /// <summary>
        /// True while the chat socket is connected.
        /// </summary>
        public bool IsConnectedToTheSocketApi => activeSocket != null && activeSocket.State == ConnectionState.Connected;
    }
}
