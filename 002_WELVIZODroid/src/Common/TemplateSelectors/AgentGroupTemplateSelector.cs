/*
 * An expandable template selector that gives groups the intenal_chat_header layout and children
 * the intenal_chat_agent layout, using the single child view type 0.
 */
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;

namespace WELVIZO.Droid.Common.TemplateSelectors
{
    public class AgentGroupTemplateSelector : MvxExpandableTemplateSelector
    {
        public AgentGroupTemplateSelector() : base(Resource.Layout.intenal_chat_header)
        {
        }

        protected override int GetChildItemLayoutId(int fromViewType)
        {
            return Resource.Layout.intenal_chat_agent;
        }

        protected override int GetChildItemViewType(object forItemObject)
        {
            return 0;
        }
    }
}
