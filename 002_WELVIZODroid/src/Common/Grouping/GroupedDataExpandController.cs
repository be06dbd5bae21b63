/*
 * An expand controller that returns false from all four overrides, refusing both expanding and
 * collapsing. ChatExpandController differs only in returning true from the two hooks.
 */
using MvvmCross.AdvancedRecyclerView.Data;
using MvvmCross.AdvancedRecyclerView.Data.EventArguments;
using MvvmCross.AdvancedRecyclerView.Utils;

namespace WELVIZO.Droid.Common.Grouping
{
    public class GroupedDataExpandController : MvxGroupExpandController
    {
        public override bool CanCollapseGroup(MvxGroupDetails groupDetails) => false;
        public override bool CanExpandGroup(MvxGroupDetails groupDetails) => false;
        public override bool OnHookGroupCollapse(MvxHookGroupExpandCollapseArgs groupItemDetails) => false;
        public override bool OnHookGroupExpand(MvxHookGroupExpandCollapseArgs groupItemDetails) => false;
    }
}
