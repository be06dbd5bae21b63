/*
 * A template selector that uses call_log_list_item as its single item layout and exposes settable
 * header and footer layout ids for the header and footer template interfaces.
 */
using WELVIZO.Model;
using MvvmCross.AdvancedRecyclerView.Data;
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;

namespace WELVIZO.Droid.Common.TemplateSelectors
{
    public class CallsTemplateSelector : MvxDefaultTemplateSelector, IMvxHeaderTemplate, IMvxFooterTemplate
    {
        public CallsTemplateSelector()
            : base(Resource.Layout.call_log_list_item)
        {
        }

        public int FooterLayoutId { get; set; }
        public int HeaderLayoutId { get; set; }
    }
}
