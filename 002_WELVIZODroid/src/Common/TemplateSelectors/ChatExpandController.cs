/*
 * An expand controller that refuses both expanding and collapsing chat groups, yet returns true
 * from both hooks. GroupedDataExpandController, by contrast, returns false throughout.
 */
using MvvmCross.AdvancedRecyclerView.Data;
using MvvmCross.AdvancedRecyclerView.Data.EventArguments;
using MvvmCross.AdvancedRecyclerView.Utils;

namespace WELVIZO.Droid.Common.TemplateSelectors
{
    public class ChatExpandController : MvxGroupExpandController
    {
        public override bool CanCollapseGroup(MvxGroupDetails groupDetails) => false;

        public override bool CanExpandGroup(MvxGroupDetails groupDetails) => false;

        public override bool OnHookGroupCollapse(MvxHookGroupExpandCollapseArgs groupItemDetails) => true;

        public override bool OnHookGroupExpand(MvxHookGroupExpandCollapseArgs groupItemDetails) => true;
    }
}
