// Stand-in for MvvmCross.AdvancedRecyclerView (adapters, view holders): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Android.Views;
using MvvmCross.AdvancedRecyclerView.Data;
using MvvmCross.AdvancedRecyclerView.Data.EventArguments;
using MvvmCross.AdvancedRecyclerView.Data.ItemUniqueIdProvider;
using MvvmCross.AdvancedRecyclerView.TemplateSelectors;
using MvvmCross.AdvancedRecyclerView.Utils;
using MvvmCross.AdvancedRecyclerView.ViewHolders;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.Model;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SupportRecyclerView = Android.Support.V7.Widget.RecyclerView;

namespace MvvmCross.AdvancedRecyclerView.ViewHolders
{
    /// <summary>
    /// Imitates the advanced recycler adapters. The base class lays out an optional header row, the
    /// subclass's rows and an optional footer row, and maps a view position to a row by subtracting
    /// the header count: with a header, position 0 is the header and position 1 is row 0. The
    /// non-expandable adapter takes its rows straight from ItemsSource. The expandable one turns
    /// each element into an MvxGroupedData and keeps a flat list of group index and row object,
    /// rebuilt by BuildRows whenever the source, a group's items or an expanded state changes.
    /// Collapsed and changed marks are keyed by group UniqueId, and binding the group row clears
    /// the changed mark after setting the top-bit flag once.
    /// </summary>
    public class MvxAdvancedRecyclerViewHolder : MvxRecyclerViewHolder
    {
        public MvxAdvancedRecyclerViewHolder(View itemView, IMvxBindingContext context)
            : base(itemView, context)
        {
        }
    }

    // ExpandStateFlags as the advanced recycler view reports them: 1 group, 2 child, 4 expanded,
    // int.MinValue (top bit) = the expanded state changed since the last bind.
    public class MvxExpandableRecyclerViewHolder : MvxAdvancedRecyclerViewHolder
    {
        public const int FlagIsGroup = 1;
        public const int FlagIsChild = 2;
        public const int FlagIsExpanded = 4;
        public const int FlagIsUpdated = int.MinValue;

        public MvxExpandableRecyclerViewHolder(View itemView, IMvxBindingContext context)
            : base(itemView, context)
        {
        }

        public int ExpandStateFlags { get; set; }
    }
}

namespace MvvmCross.AdvancedRecyclerView.Adapters
{
    // Rows of an advanced list: an optional header (the template selector is an IMvxHeaderTemplate
    // with a layout), the subclass's rows, an optional footer. Header and footer rows are bound to
    // the data context of the binding context the list was inflated in.
    public abstract class MvxAdvancedRecyclerAdapterBase : MvxRecyclerAdapter
    {
        public const int HeaderViewType = -2000;
        public const int FooterViewType = -3000;

        protected MvxAdvancedRecyclerAdapterBase(MvxRecyclerView owner)
        {
            Owner = owner;
        }

        protected MvxRecyclerView Owner { get; }

        public event Action<MvxViewHolderBoundEventArgs> HeaderBound;

        public event Action<MvxViewHolderBoundEventArgs> FooterBound;

        public IMvxItemUniqueIdProvider UniqueIdProvider { get; set; }

        // The list's MvxHeaderLayoutId / MvxFooterLayoutId attributes, used by a selector that has none of its own.
        public int HeaderLayoutAttribute { get; set; }

        public int FooterLayoutAttribute { get; set; }

        protected int HeaderLayoutId => ItemTemplateSelector is IMvxHeaderTemplate header ? (header.HeaderLayoutId != 0 ? header.HeaderLayoutId : HeaderLayoutAttribute) : 0;

        protected int FooterLayoutId => ItemTemplateSelector is IMvxFooterTemplate footer ? (footer.FooterLayoutId != 0 ? footer.FooterLayoutId : FooterLayoutAttribute) : 0;

        protected int HeaderCount => HeaderLayoutId != 0 ? 1 : 0;

        protected abstract int RowCount { get; }

        protected abstract object RowAt(int rowIndex);

        public override int ItemCount => HeaderCount + RowCount + (FooterLayoutId != 0 ? 1 : 0);

        public override object GetItem(int viewPosition)
        {
            var row = viewPosition - HeaderCount;
            return row >= 0 && row < RowCount ? RowAt(row) : null;
        }

        public override int GetItemViewType(int position)
        {
            if (position < HeaderCount)
            {
                return HeaderViewType;
            }

            if (position >= HeaderCount + RowCount)
            {
                return FooterViewType;
            }

            return base.GetItemViewType(position);
        }

        public override long GetItemId(int position)
        {
            var item = GetItem(position);
            return item != null && UniqueIdProvider != null ? UniqueIdProvider.GetUniqueId(item) : position;
        }

        protected override View InflateViewForHolder(ViewGroup parent, int viewType, IMvxBindingContext bindingContext)
        {
            if (viewType == HeaderViewType || viewType == FooterViewType)
            {
                var layoutId = viewType == HeaderViewType ? HeaderLayoutId : FooterLayoutId;
                bindingContext.DataContext = Owner.ParentBindingContext?.DataContext;
                return new MvxBindingContextOwner(bindingContext).BindingInflateLayout(layoutId, parent);
            }

            return base.InflateViewForHolder(parent, viewType, bindingContext);
        }

        protected override MvxRecyclerViewHolder CreateViewHolder(View itemView, IMvxBindingContext bindingContext, int viewType)
            => new MvxAdvancedRecyclerViewHolder(itemView, bindingContext);

        // Header and footer rows are no items: a touch on them is no item click.
        public override SupportRecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (viewType == HeaderViewType || viewType == FooterViewType)
            {
                var bindingContext = new MvxAndroidBindingContext(() => parent.Context);
                return CreateViewHolder(InflateViewForHolder(parent, viewType, bindingContext), bindingContext, viewType);
            }

            return base.OnCreateViewHolder(parent, viewType);
        }

        public override void OnBindViewHolder(SupportRecyclerView.ViewHolder holder, int position)
        {
            var viewType = GetItemViewType(position);
            if (viewType == HeaderViewType || viewType == FooterViewType)
            {
                var dataContext = Owner.ParentBindingContext?.DataContext;
                ((IMvxRecyclerViewHolder)holder).DataContext = dataContext;
                var args = new MvxViewHolderBoundEventArgs(position, dataContext, holder);
                (viewType == HeaderViewType ? HeaderBound : FooterBound)?.Invoke(args);
                return;
            }

            OnBindRow(holder, position);
        }

        protected virtual void OnBindRow(SupportRecyclerView.ViewHolder holder, int position) => base.OnBindViewHolder(holder, position);

        protected override int AdapterPositionOf(int itemsSourceIndex) => HeaderCount + itemsSourceIndex;
    }

    internal static class MvxBindingContextOwnerInflate
    {
        public static View BindingInflateLayout(this IMvxBindingContextOwner owner, int layoutId, ViewGroup parent)
            => MvvmCross.Platforms.Android.Binding.BindingContext.MvxBindingContextOwnerExtensions.BindingInflate(owner, layoutId, parent, false);
    }
}

namespace MvvmCross.AdvancedRecyclerView.Adapters.NonExpandable
{
    public class MvxNonExpandableAdapter : MvvmCross.AdvancedRecyclerView.Adapters.MvxAdvancedRecyclerAdapterBase
    {
        public MvxNonExpandableAdapter(MvxRecyclerView owner)
            : base(owner)
        {
        }

        protected override int RowCount => CountOf(ItemsSource);

        protected override object RowAt(int rowIndex) => ElementAt(ItemsSource, rowIndex);
    }
}

namespace MvvmCross.AdvancedRecyclerView.Adapters.Expandable
{
    // ItemsSource elements become groups through the data converter; a group row (DataContext:
    // its MvxGroupedData) is followed by its children while it is expanded. All groups start
    // expanded; a tap on a group row collapses or expands it as the expand controller allows.
    public class MvxExpandableItemAdapter : MvvmCross.AdvancedRecyclerView.Adapters.MvxAdvancedRecyclerAdapterBase
    {
        private readonly HashSet<long> _collapsedGroups = new HashSet<long>();
        private readonly HashSet<long> _changedGroups = new HashSet<long>();
        private List<MvxGroupedData> _groups = new List<MvxGroupedData>();
        private List<KeyValuePair<int, object>> _rows = new List<KeyValuePair<int, object>>();

        public MvxExpandableItemAdapter(MvxRecyclerView owner)
            : base(owner)
        {
        }

        private Action<MvxExpandableItemAdapterBoundedArgs> _groupItemBound;
        private Action<MvxExpandableItemAdapterBoundedArgs> _childItemBound;

        // As for the rows of any list: a late subscriber sees them bound at the next layout.
        public event Action<MvxExpandableItemAdapterBoundedArgs> GroupItemBound
        {
            add
            {
                _groupItemBound += value;
                NotifyDataSetChanged();
            }
            remove => _groupItemBound -= value;
        }

        public event Action<MvxExpandableItemAdapterBoundedArgs> ChildItemBound
        {
            add
            {
                _childItemBound += value;
                NotifyDataSetChanged();
            }
            remove => _childItemBound -= value;
        }

        public MvxExpandableDataConverter ExpandableDataConverter { get; set; }

        public MvxGroupExpandController GroupExpandController { get; set; } = new MvxGroupExpandController();

        public IReadOnlyList<MvxGroupedData> Groups => _groups;

        protected override int RowCount => _rows.Count;

        protected override object RowAt(int rowIndex) => _rows[rowIndex].Value;

        public bool IsGroupExpanded(int groupIndex) => !_collapsedGroups.Contains(_groups[groupIndex].UniqueId);

        public void ExpandGroup(int groupIndex) => SetExpanded(groupIndex, true, false);

        public void CollapseGroup(int groupIndex) => SetExpanded(groupIndex, false, false);

        protected override void OnItemsSourceChanged()
        {
            foreach (var observable in _groups.Select(g => g.GroupItems).OfType<INotifyCollectionChanged>())
            {
                observable.CollectionChanged -= OnGroupItemsChanged;
            }

            _groups = (ItemsSource?.Cast<object>() ?? Enumerable.Empty<object>())
                .Select(item => item as MvxGroupedData ?? ExpandableDataConverter?.ConvertToMvxGroupedData(item)
                    ?? new MvxGroupedData { Key = item, GroupItems = item as System.Collections.IEnumerable })
                .ToList();
            foreach (var observable in _groups.Select(g => g.GroupItems).OfType<INotifyCollectionChanged>())
            {
                observable.CollectionChanged += OnGroupItemsChanged;
            }

            BuildRows();
        }

        protected override void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            OnItemsSourceChanged();
            NotifyDataSetChanged();
        }

        private void OnGroupItemsChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            BuildRows();
            NotifyDataSetChanged();
        }

        protected override MvxRecyclerViewHolder CreateViewHolder(View itemView, IMvxBindingContext bindingContext, int viewType)
        {
            var holder = new MvxExpandableRecyclerViewHolder(itemView, bindingContext);
            if (viewType == MvxExpandableTemplateSelector.GroupViewType)
            {
                holder.Click += (sender, args) => OnGroupTapped(holder);
            }

            return holder;
        }

        protected override void OnBindRow(SupportRecyclerView.ViewHolder holder, int position)
        {
            var row = _rows[position - HeaderCount];
            var dataContext = row.Value;
            var expandableHolder = (MvxExpandableRecyclerViewHolder)holder;
            expandableHolder.DataContext = dataContext;
            var groupId = _groups[row.Key].UniqueId;
            var isGroup = dataContext is MvxGroupedData;
            expandableHolder.ExpandStateFlags = (isGroup ? MvxExpandableRecyclerViewHolder.FlagIsGroup : MvxExpandableRecyclerViewHolder.FlagIsChild)
                | (IsGroupExpanded(row.Key) ? MvxExpandableRecyclerViewHolder.FlagIsExpanded : 0)
                | (isGroup && _changedGroups.Remove(groupId) ? MvxExpandableRecyclerViewHolder.FlagIsUpdated : 0);
            var args = new MvxExpandableItemAdapterBoundedArgs(dataContext, expandableHolder);
            (isGroup ? _groupItemBound : _childItemBound)?.Invoke(args);
        }

        private void OnGroupTapped(MvxExpandableRecyclerViewHolder holder)
        {
            var groupIndex = _groups.IndexOf(holder.DataContext as MvxGroupedData);
            if (groupIndex >= 0)
            {
                SetExpanded(groupIndex, !IsGroupExpanded(groupIndex), true);
            }
        }

        private void SetExpanded(int groupIndex, bool expand, bool fromUser)
        {
            var group = _groups[groupIndex];
            var details = new MvxGroupDetails(group, groupIndex, IsGroupExpanded(groupIndex));
            var hookArgs = new MvxHookGroupExpandCollapseArgs(details, fromUser);
            if (fromUser && (expand
                ? !(GroupExpandController.CanExpandGroup(details) && GroupExpandController.OnHookGroupExpand(hookArgs))
                : !(GroupExpandController.CanCollapseGroup(details) && GroupExpandController.OnHookGroupCollapse(hookArgs))))
            {
                return;
            }

            if (expand == IsGroupExpanded(groupIndex))
            {
                return;
            }

            if (expand)
            {
                _collapsedGroups.Remove(group.UniqueId);
                if (GroupExpandController.CollapsesOtherGroupsOnExpand)
                {
                    foreach (var other in _groups.Where(g => g != group && !_collapsedGroups.Contains(g.UniqueId)))
                    {
                        _collapsedGroups.Add(other.UniqueId);
                        _changedGroups.Add(other.UniqueId);
                    }
                }
            }
            else
            {
                _collapsedGroups.Add(group.UniqueId);
            }

            _changedGroups.Add(group.UniqueId);
            BuildRows();
            NotifyDataSetChanged();
        }

        private void BuildRows()
        {
            _rows = new List<KeyValuePair<int, object>>();
            for (var i = 0; i < _groups.Count; i++)
            {
                _rows.Add(new KeyValuePair<int, object>(i, _groups[i]));
                if (IsGroupExpanded(i) && _groups[i].GroupItems != null)
                {
                    _rows.AddRange(_groups[i].GroupItems.Cast<object>().Select(child => new KeyValuePair<int, object>(i, child)));
                }
            }
        }
    }
}
