using System;
using System.Collections.ObjectModel;
using WELVIZO.Model.WebSockets;

namespace WELVIZO.Model
{
    /// <summary>
    /// The chat messages of one day. The two flags are asked of the screen's current groups
    /// each time they are read.
    /// </summary>
    public class ChatMessageGroupedData
    {
        public DateTime MessagesForDate { get; set; }

        public ReadOnlyObservableCollection<ChatMessageChannelResponse> Messages { get; set; }

        public Func<bool> IsDaySection { get; set; }

        public Func<bool> IsLastMessageGroup { get; set; }
    }
}
