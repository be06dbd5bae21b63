/*
 * Picks layouts for call log detail rows. Groups use header_ticketdetail_title; each child's model
 * type maps to a private view type code, which GetChildItemLayoutId then turns into its layout.
 */
using Android.Runtime;
using WELVIZO.Model.ServiceObjects.CallLogs;
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;
using System;

namespace WELVIZO.Droid.Common.TemplateSelectors
{
    [Preserve(AllMembers = true)]
    internal class CallLogDetailsExpandableTemplateSelector : MvxExpandableTemplateSelector, IMvxHeaderTemplate, IMvxFooterTemplate
    {
        /// <summary>
        /// Private codes 123 to 125 link GetChildItemViewType to GetChildItemLayoutId. A new code
        /// has to be added to both methods.
        /// </summary>
        private const int DetailsViewType = 123;
        private const int NotesViewType = 124;
        private const int HistoryLogViewType = 125;

        /// <summary>
        /// Settable header and footer layout ids required by IMvxHeaderTemplate and
        /// IMvxFooterTemplate; this class does not assign them.
        /// </summary>
        public int HeaderLayoutId { get; set; }
        public int FooterLayoutId { get; set; }

        public CallLogDetailsExpandableTemplateSelector()
            : base(Resource.Layout.header_ticketdetail_title)
        {
        }

        protected override int GetChildItemViewType(object forItemObject)
        {
            if (forItemObject is CallLogDetailProperty)
            {
                return DetailsViewType;
            }

            if (forItemObject is CallLogNote)
            {
                return NotesViewType;
            }

            if (forItemObject is CallLogHistory)
            {
                return HistoryLogViewType;
            }

            // A child of any other type throws. For example, a CallLogNote maps to 124 and then to
            // call_log_details_note_view.
            throw new InvalidOperationException("View not registered.");
        }

        protected override int GetChildItemLayoutId(int fromViewType)
        {
            if (fromViewType == DetailsViewType)
            {
                return Resource.Layout.call_log_details_property_view;
            }

            if (fromViewType == NotesViewType)
            {
                return Resource.Layout.call_log_details_note_view;
            }

            if (fromViewType == HistoryLogViewType)
            {
                return Resource.Layout.call_log_history_item;
            }

            throw new InvalidOperationException();
        }
    }
}
