// Stand-in for MvvmCross.AdvancedRecyclerView (recycler views): only the members WELVIZO calls.
using System;
using Android.Content;
using Android.Util;
using MvvmCross.AdvancedRecyclerView.Adapters;
using MvvmCross.AdvancedRecyclerView.Adapters.Expandable;
using MvvmCross.AdvancedRecyclerView.Adapters.NonExpandable;
using MvvmCross.AdvancedRecyclerView.Data;
using MvvmCross.AdvancedRecyclerView.Data.ItemUniqueIdProvider;
using MvvmCross.AdvancedRecyclerView.Utils;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Droid.Support.V7.RecyclerView.Model;

namespace MvvmCross.AdvancedRecyclerView
{
    // Layout attributes (type names): MvxTemplateSelector, MvxGroupedDataConverter (makes the list
    // expandable), MvxGroupExpandController, MvxUniqueIdProvider; MvxItemTemplate as for
    // MvxRecyclerView; MvxHeaderLayoutId, MvxFooterLayoutId. Header and footer rows come from a
    // template selector implementing IMvxHeaderTemplate / IMvxFooterTemplate.
    public class MvxAdvancedRecyclerView : MvxRecyclerView
    {
        public MvxAdvancedRecyclerView(Context context, IAttributeSet attrs)
            : this(context, attrs, attrs?.GetAttributeValue(null, "MvxGroupedDataConverter") != null)
        {
        }

        protected MvxAdvancedRecyclerView(Context context, IAttributeSet attrs, bool expandable)
            : base(context, attrs, 0, null)
        {
            MvxAdvancedRecyclerAdapterBase adapter;
            if (expandable)
            {
                adapter = new MvxExpandableItemAdapter(this)
                {
                    ExpandableDataConverter = MvxRecyclerViewAttributes.CreateNamed<MvxExpandableDataConverter>(attrs, "MvxGroupedDataConverter"),
                    GroupExpandController = MvxRecyclerViewAttributes.CreateNamed<MvxGroupExpandController>(attrs, "MvxGroupExpandController")
                        ?? new MvxGroupExpandController()
                };
            }
            else
            {
                adapter = new MvxNonExpandableAdapter(this);
            }

            adapter.UniqueIdProvider = MvxRecyclerViewAttributes.CreateNamed<IMvxItemUniqueIdProvider>(attrs, "MvxUniqueIdProvider");
            adapter.ItemTemplateSelector = MvxRecyclerViewAttributes.BuildTemplateSelector(attrs);
            adapter.HeaderLayoutAttribute = attrs?.GetAttributeResourceValue(null, "MvxHeaderLayoutId", 0) ?? 0;
            adapter.FooterLayoutAttribute = attrs?.GetAttributeResourceValue(null, "MvxFooterLayoutId", 0) ?? 0;
            adapter.HeaderBound += args => _mvxHeaderViewHolderBound?.Invoke(args);
            adapter.FooterBound += args => _mvxFooterViewHolderBound?.Invoke(args);
            Adapter = adapter;
        }

        private Action<MvxViewHolderBoundEventArgs> _mvxHeaderViewHolderBound;
        private Action<MvxViewHolderBoundEventArgs> _mvxFooterViewHolderBound;

        // As for the rows: a late subscriber sees the header and footer bound at the next layout.
        public event Action<MvxViewHolderBoundEventArgs> MvxHeaderViewHolderBound
        {
            add
            {
                _mvxHeaderViewHolderBound += value;
                Adapter?.NotifyDataSetChanged();
            }
            remove => _mvxHeaderViewHolderBound -= value;
        }

        public event Action<MvxViewHolderBoundEventArgs> MvxFooterViewHolderBound
        {
            add
            {
                _mvxFooterViewHolderBound += value;
                Adapter?.NotifyDataSetChanged();
            }
            remove => _mvxFooterViewHolderBound -= value;
        }

        public IMvxRecyclerAdapter AdvancedRecyclerViewAdapter => Adapter;
    }

    public class MvxAdvancedExpandableRecyclerView : MvxAdvancedRecyclerView
    {
        public MvxAdvancedExpandableRecyclerView(Context context, IAttributeSet attrs)
            : base(context, attrs, true)
        {
        }

        public MvxExpandableItemAdapter ExpandableItemAdapter => (MvxExpandableItemAdapter)Adapter;
    }

    public class MvxAdvancedNonExpandableRecyclerView : MvxAdvancedRecyclerView
    {
        public MvxAdvancedNonExpandableRecyclerView(Context context, IAttributeSet attrs)
            : base(context, attrs, false)
        {
        }

        public MvxNonExpandableAdapter NonExpandableAdapter => (MvxNonExpandableAdapter)Adapter;
    }
}
