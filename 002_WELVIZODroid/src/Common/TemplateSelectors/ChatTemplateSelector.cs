/*
 * Picks chat row layouts by message type, using the layout resource id itself as the view type.
 * GetChildItemLayoutId therefore just returns the value it is given. Group rows use chat_group,
 * and the header layout is fixed.
 */
using WELVIZO.Model.WebSockets;
using WELVIZO.Model.WebSockets.Response;
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;
using System;

namespace WELVIZO.Droid.Common.TemplateSelectors
{
    public class ChatTemplateSelector : MvxExpandableTemplateSelector, IMvxHeaderTemplate
    {
        public ChatTemplateSelector()
            : base(Resource.Layout.chat_group)
        {
        }

        protected override int GetChildItemViewType(object forItemObject)
        {
            // Mine and MineAttachment map to right-hand layouts, and the other kinds map to their
            // own layouts. A message type not listed here throws InvalidOperationException.
            switch ((forItemObject as ChatMessageChannelResponse).MessageType)
            {
                case ChannelMessageType.Event:
                    return Resource.Layout.chat_event;

                case ChannelMessageType.Mine:
                    return Resource.Layout.chat_message_right;

                case ChannelMessageType.Others:
                    return Resource.Layout.chat_message;

                case ChannelMessageType.System:
                    return Resource.Layout.chat_message_system;

                case ChannelMessageType.Banner:
                    return Resource.Layout.chat_banner;

                case ChannelMessageType.OthersAttachment:
                    return Resource.Layout.chat_message_attachment;

                case ChannelMessageType.MineAttachment:
                    return Resource.Layout.chat_message_attachment_right;

                default:
                    throw new InvalidOperationException();
            }
        }

        protected override int GetChildItemLayoutId(int fromViewType) => fromViewType;

        /// <summary>
        /// Always returns chat_group_day_header; the empty setter ignores any assignment.
        /// </summary>
        public int HeaderLayoutId { get => Resource.Layout.chat_group_day_header; set { } }
    }
}
