/*
 * Turns a chat message's MessageId into a long id through a mapper kept for the life of this
 * provider.
 */
using WELVIZO.Droid.Common.Expandable;
using WELVIZO.Model.WebSockets;
using MvvmCross.AdvancedRecyclerView.Data.ItemUniqueIdProvider;

namespace WELVIZO.Droid.Common.UniqueIdProviders
{
    public class ChatUniqueIdProvider : IMvxItemUniqueIdProvider
    {
        private readonly StringIdToUniqueLongIdMapper _stringIdToUniqueLongIdMapper = new StringIdToUniqueLongIdMapper();

        public long GetUniqueId(object fromObject)
        {
            // Precondition: fromObject is a ChatMessageChannelResponse.
            return _stringIdToUniqueLongIdMapper.GetId((fromObject as ChatMessageChannelResponse).MessageId);
        }
    }
}
