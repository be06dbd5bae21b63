/*
 * An expandable selector for visitor details. Groups use visitor_detail_header, and each child's
 * layout resource id doubles as its view type, which GetChildItemLayoutId returns unchanged.
 */
using Android.Runtime;
using WELVIZO.Model.ServiceObjects.Chat;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.ServiceObjects.Visitor;
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;
using System;

namespace WELVIZO.Droid.Common.TemplateSelectors
{
    [Preserve(AllMembers = true)]
    public class VisitorDetailsCallLogSelector : MvxExpandableTemplateSelector
    {
        public VisitorDetailsCallLogSelector()
            : base(Resource.Layout.visitor_detail_header)
        {
        }

        protected override int GetChildItemViewType(object forItemObject)
        {
            if(forItemObject is Ticket)
            {
                return Resource.Layout.ticket_list_item;
            }

            if(forItemObject is CallItem)
            {
                return Resource.Layout.visitor_detail_call;
            }

            if(forItemObject is ChatHistoryItem)
            {
                return Resource.Layout.visitorhistory_item_chat;
            }

            // Only Ticket, CallItem and ChatHistoryItem children are supported; anything else
            // throws ArgumentException naming the parameter. Tickets reuse the ticket_list_item
            // row from the tickets list.
            throw new ArgumentException("Layout for object not found", nameof(forItemObject));
        }

        protected override int GetChildItemLayoutId(int fromViewType) => fromViewType;
    }
}
