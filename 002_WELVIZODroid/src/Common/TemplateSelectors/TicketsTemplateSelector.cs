/*
 * Picks list row layouts for tickets, call logs and page visitors. The layout resource id itself
 * is returned as the view type, so GetItemLayoutId passes it straight through.
 */
using Android.Provider;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects.People;
using WELVIZO.Model.ServiceObjects.Tickets;
using MvvmCross.AdvancedRecyclerView.Data;
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using System;

namespace WELVIZO.Droid.Common.TemplateSelectors
{
    public class TicketsTemplateSelector : MvxTemplateSelector<object>, IMvxHeaderTemplate, IMvxFooterTemplate
    {
        public TicketsTemplateSelector()
        {
        }

        /// <summary>
        /// Header and footer layout ids are stored only to satisfy the header and footer template
        /// interfaces.
        /// </summary>
        public int FooterLayoutId { get; set; }
        public int HeaderLayoutId { get; set; }

        public override int GetItemLayoutId(int fromViewType) => fromViewType;

        protected override int SelectItemViewType(object forItemObject)
        {
            // Tickets and call logs arrive wrapped in LoadableItemViewModel, and visitors arrive
            // as bare PageVisitor objects. Any other item throws NotImplementedException.
            if(forItemObject is LoadableItemViewModel<Ticket>)
            {
                return Resource.Layout.ticket_list_item;
            }

            if(forItemObject is LoadableItemViewModel<Model.ServiceObjects.CallLogs.CallLog>)
            {
                return Resource.Layout.call_log_list_item;
            }

            if(forItemObject is PageVisitor)
            {
                return Resource.Layout.historylog_visitor;
            }

            throw new NotImplementedException();
        }
    }
}
