/*
 * Picks layouts for ticket detail rows. Groups use header_ticketdetail_title; children of type
 * Comment, TicketDetailsProperty and Agent map to private view type codes, and
 * GetChildItemLayoutId turns each code into its layout.
 */
using Android.Runtime;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.ServiceObjects.Tickets;
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;
using System;

namespace WELVIZO.Droid.Common.TemplateSelectors
{
    [Preserve(AllMembers = true)]
    internal class TicketDetailsExpandableTemplateSelector : MvxExpandableTemplateSelector, IMvxFooterTemplate, IMvxHeaderTemplate
    {
        private const int ProblemViewType = 123;
        private const int CommentsViewType = 124;
        private const int TicketDetailsProperty = 125;
        private const int WatchersViewType = 127;

        /// <summary>
        /// Settable header and footer layout ids for the template interfaces; nothing here assigns
        /// them.
        /// </summary>
        public int FooterLayoutId { get; set; }
        public int HeaderLayoutId { get; set; }

        /// <summary>
        /// Group rows use header_ticketdetail_title, the same group layout as the call log details
        /// selector.
        /// </summary>
        public TicketDetailsExpandableTemplateSelector()
            : base(Resource.Layout.header_ticketdetail_title)
        {
        }

        protected override int GetChildItemViewType(object forItemObject)
        {
            if (forItemObject is Comment)
            {
                return CommentsViewType;
            }
            if (forItemObject is TicketDetailsProperty)
            {
                return TicketDetailsProperty;
            }
            // Watchers are Agent objects, so any Agent child gets the watchers layout.
            if(forItemObject is Agent)
            {
                return WatchersViewType;
            }

            // Any other child type throws. For example, a Comment yields 124 and then
            // ticket_details_comment_view.
            throw new InvalidOperationException("View not registered.");
        }

        protected override int GetChildItemLayoutId(int fromViewType)
        {
            if (fromViewType == ProblemViewType)
            {
                return Resource.Layout.ticket_details_problem_view;
            }

            if (fromViewType == CommentsViewType)
            {
                return Resource.Layout.ticket_details_comment_view;
            }

            if (fromViewType == TicketDetailsProperty)
            {
                return Resource.Layout.ticket_details_custom_property_view;
            }

            if (fromViewType == WatchersViewType)
            {
                return Resource.Layout.ticket_details_watchers_view;
            }

            throw new InvalidOperationException();
        }
    }
}
