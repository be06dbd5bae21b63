/*
 * Converts visitor-detail groups into MvxGroupedData and derives child ids from tickets, chat
 * history entries and call logs. Every string passes through one string-to-long mapper, so the
 * same item keeps its id.
 */
using WELVIZO.Droid.Common.Expandable;
using WELVIZO.Model.ServiceObjects.CallLogs;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.ServiceObjects.Tickets;
using MvvmCross.AdvancedRecyclerView.Data;

namespace WELVIZO.Droid.Common.Grouping
{
    [Android.Runtime.Preserve(AllMembers = true)]
    public class VisitorDetailsCallGroupedDataConverter : MvxExpandableDataConverter
    {
        private readonly StringIdToUniqueLongIdMapper _unqiUniqueLongIdMapper = new StringIdToUniqueLongIdMapper();

        public override MvxGroupedData ConvertToMvxGroupedData(object item)
        {
            var agentGroup = item as WELVIZO.GroupedData;

            return new MvxGroupedData
            {
                GroupItems = agentGroup.Items,
                Key = agentGroup.Key,
                UniqueId = _unqiUniqueLongIdMapper.GetId("group" + agentGroup.Key)
            };
        }

        
        protected override long GetChildItemUniqueId(object item)
        {
            // Each type gets its own prefix, so ticket 5 ("ticket_child5") and a call log with
            // UniqueId 5 ("calllog5") get different ids. Any other type keeps the empty string, so
            // all such items share one id.
            string uid = string.Empty;

            if (item is Ticket ticket)
            {
                uid = "ticket_child" + ticket.Id.ToString();
            }
            else if (item is ChatHistoryItem chatHistoryItem)
            {
                // Including LastMessageDate means the same chat with a newer last message produces
                // a new string and therefore a new id.
                uid = "chat_history_child" + chatHistoryItem.ChatId + chatHistoryItem.LastMessageDate.ToString();
            }
            else if (item is CallLog callLog)
            {
                uid = "calllog" + callLog.UniqueId.ToString();
            }

            return _unqiUniqueLongIdMapper.GetId(uid);   
        }
    }
}
