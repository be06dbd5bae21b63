// Stand-in for MvvmCross.AdvancedRecyclerView (data, template selectors, expand controllers): only the members WELVIZO calls.
using System;
using System.Collections;
using MvvmCross.AdvancedRecyclerView.Data;
using MvvmCross.AdvancedRecyclerView.Data.EventArguments;
using MvvmCross.AdvancedRecyclerView.ViewHolders;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;

namespace MvvmCross.AdvancedRecyclerView.Data
{
    // A group row's DataContext: Key (what the group shows), its children and a stable id.
    public class MvxGroupedData
    {
        public object Key { get; set; }

        public IEnumerable GroupItems { get; set; }

        public long UniqueId { get; set; }
    }

    public class MvxGroupDetails
    {
        public MvxGroupDetails(MvxGroupedData groupedData, int groupIndex, bool isExpanded)
        {
            GroupedData = groupedData;
            GroupIndex = groupIndex;
            IsExpanded = isExpanded;
        }

        public MvxGroupedData GroupedData { get; }

        public object Key => GroupedData.Key;

        public int GroupIndex { get; }

        public bool IsExpanded { get; }
    }

    // Turns each ItemsSource element into a group.
    public abstract class MvxExpandableDataConverter
    {
        public abstract MvxGroupedData ConvertToMvxGroupedData(object item);

        protected virtual long GetChildItemUniqueId(object item) => item?.GetHashCode() ?? 0;

        public long ChildItemUniqueId(object item) => GetChildItemUniqueId(item);
    }
}

namespace MvvmCross.AdvancedRecyclerView.Data.ItemUniqueIdProvider
{
    public interface IMvxItemUniqueIdProvider
    {
        long GetUniqueId(object fromObject);
    }
}

namespace MvvmCross.AdvancedRecyclerView.Data.EventArguments
{
    public class MvxExpandableItemAdapterBoundedArgs : EventArgs
    {
        public MvxExpandableItemAdapterBoundedArgs(object dataContext, MvxExpandableRecyclerViewHolder viewHolder)
        {
            DataContext = dataContext;
            ViewHolder = viewHolder;
        }

        public object DataContext { get; }

        public MvxExpandableRecyclerViewHolder ViewHolder { get; }
    }

    public class MvxHookGroupExpandCollapseArgs : EventArgs
    {
        public MvxHookGroupExpandCollapseArgs(MvxGroupDetails groupDetails, bool fromUser)
        {
            GroupDetails = groupDetails;
            FromUser = fromUser;
        }

        public MvxGroupDetails GroupDetails { get; }

        public bool FromUser { get; }
    }
}

namespace MvvmCross.AdvancedRecyclerView.TemplateSelectors
{
    public interface IMvxHeaderTemplate
    {
        int HeaderLayoutId { get; set; }
    }

    public interface IMvxFooterTemplate
    {
        int FooterLayoutId { get; set; }
    }

    // Group rows use the layout given to the constructor; children use the subclass's choice.
    public abstract class MvxExpandableTemplateSelector : IMvxTemplateSelector
    {
        public const int GroupViewType = -1000;

        protected MvxExpandableTemplateSelector(int groupLayoutId)
        {
            GroupLayoutId = groupLayoutId;
        }

        public int GroupLayoutId { get; set; }

        public int ItemTemplateId { get; set; }

        public int GetItemViewType(object forItemObject) => forItemObject is MvxGroupedData ? GroupViewType : GetChildItemViewType(forItemObject);

        public int GetItemLayoutId(int fromViewType) => fromViewType == GroupViewType ? GroupLayoutId : GetChildItemLayoutId(fromViewType);

        protected abstract int GetChildItemViewType(object forItemObject);

        protected abstract int GetChildItemLayoutId(int fromViewType);
    }
}

namespace MvvmCross.AdvancedRecyclerView.Utils
{
    // Decides whether a tap on a group row collapses or expands it; all groups start expanded.
    public class MvxGroupExpandController
    {
        public virtual bool CanExpandGroup(MvxGroupDetails groupDetails) => true;

        public virtual bool CanCollapseGroup(MvxGroupDetails groupDetails) => true;

        public virtual bool OnHookGroupExpand(MvxHookGroupExpandCollapseArgs groupItemDetails) => true;

        public virtual bool OnHookGroupCollapse(MvxHookGroupExpandCollapseArgs groupItemDetails) => true;

        // An accordion keeps one group open at a time.
        public virtual bool CollapsesOtherGroupsOnExpand => false;
    }

    public class AccordionMvxGroupExpandController : MvxGroupExpandController
    {
        public int ItemHeight { get; set; }

        public override bool CollapsesOtherGroupsOnExpand => true;
    }
}
