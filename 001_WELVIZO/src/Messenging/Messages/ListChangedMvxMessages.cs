/*
 * Generic messenger payloads announcing that an item of a given type was published, changed or
 * removed. Each carries the affected item along with its sender, and the published variant adds an
 * optional Tag that is set after construction.
 */
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages
{
    public class ItemPublishedMvxMessage<TItemType> : MvxMessage
    {
        public ItemPublishedMvxMessage(TItemType publishedItem, object sender) : base(sender)
        {
            PublishedItem = publishedItem;
        }
        
        public string Tag { get; set; }

        public TItemType PublishedItem { get; }
    }
    
    public class ItemChangedMvxMessage<TItemType> : MvxMessage
    {
        /// <summary>
        /// Unlike the other two messages, this constructor takes the sender first and the item
        /// second.
        /// </summary>
        public ItemChangedMvxMessage(object sender, TItemType item) : base(sender)
        {
            Item = item;
        }

        public TItemType Item { get; }
    }

    public class ItemRemovedMvxMessage<TItemType> : MvxMessage
    {

        public ItemRemovedMvxMessage(TItemType removedItem, object sender) : base(sender)
        {
            RemovedItem = removedItem;
        }

        public TItemType RemovedItem { get; }
    }
}
