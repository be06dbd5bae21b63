/*
 * Converts ChatMessageGroupedData days into MvxGroupedData. Long ids come from one per-instance
 * dictionary and counter that groups and messages share.
 */
using WELVIZO.Droid.Common.TemplateSelectors;
using WELVIZO.Model;
using WELVIZO.Model.WebSockets;
using MvvmCross.AdvancedRecyclerView.Data;
using System.Collections.Generic;

namespace WELVIZO.Droid.Common.TemplateSelectors
{
    public class ChatGroupedDataConverter : MvxExpandableDataConverter
    {
        private long index;
        private readonly Dictionary<string, long> _indexMap = new Dictionary<string, long>();

        public override MvxGroupedData ConvertToMvxGroupedData(object item)
        {
            var data = item as ChatMessageGroupedData;
            // The group's id is requested through GetChildItemUniqueId with a string prefixed
            // "MvxGroupedData", so the day takes a slot in the same sequence as the messages.
            return new MvxGroupedData()
            {
                GroupItems = data.Messages,
                Key = data,
                UniqueId = GetChildItemUniqueId($"MvxGroupedData{data.MessagesForDate.ToString()}")
            };
        }

        protected override long GetChildItemUniqueId(object item)
        {
            var id = item.ToString();
            var chatMessage = item as ChatMessageChannelResponse;
            if (chatMessage != null)
            {
                id = chatMessage?.MessageId?.ToString() ?? string.Empty;
            }

            if (_indexMap.ContainsKey(id))
            {
                return _indexMap[id];
            }

            // Ids rise from 0 in first-seen order. For example, if a day is converted first, it
            // gets 0, its first message gets 1 and its second message gets 2.
            _indexMap.Add(id, index++);
            return _indexMap[id];
        }
    }
}
