// Stand-in for MvvmCross's Android layer (MvvmCross.Droid.Support.V7.RecyclerView): only the members WELVIZO calls.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using Android.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;
using MvvmCross.Droid.Support.V7.RecyclerView.Model;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using SupportRecyclerView = Android.Support.V7.Widget.RecyclerView;

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    public interface IMvxRecyclerAdapter
    {
        IEnumerable ItemsSource { get; set; }

        IMvxTemplateSelector ItemTemplateSelector { get; set; }

        ICommand ItemClick { get; set; }

        ICommand ItemLongClick { get; set; }

        object GetItem(int viewPosition);

        void NotifyDataSetChanged();
    }

    public interface IMvxRecyclerAdapterBindableHolder
    {
        event Action<MvxViewHolderBoundEventArgs> MvxViewHolderBound;
    }

    // One holder per item (all items are realized): its template is inflated with a binding
    // context whose DataContext is the item, then MvxViewHolderBound is raised. A click on the
    // holder's item view runs ItemClick with the item. Collection changes re-realize the list
    // (a replaced item is rebound in place).
    public class MvxRecyclerAdapter : SupportRecyclerView.Adapter, IMvxRecyclerAdapter, IMvxRecyclerAdapterBindableHolder
    {
        private IEnumerable _itemsSource;
        private IMvxTemplateSelector _itemTemplateSelector;

        private Action<MvxViewHolderBoundEventArgs> _mvxViewHolderBound;

        // Android binds the rows at its next layout, after the code that subscribes: a late
        // subscriber sees every row bound.
        public event Action<MvxViewHolderBoundEventArgs> MvxViewHolderBound
        {
            add
            {
                _mvxViewHolderBound += value;
                NotifyDataSetChanged();
            }
            remove => _mvxViewHolderBound -= value;
        }

        public ICommand ItemClick { get; set; }

        public ICommand ItemLongClick { get; set; }

        public IEnumerable ItemsSource
        {
            get => _itemsSource;
            set
            {
                if (ReferenceEquals(_itemsSource, value))
                {
                    return;
                }

                if (_itemsSource is INotifyCollectionChanged oldObservable)
                {
                    oldObservable.CollectionChanged -= OnItemsSourceCollectionChanged;
                }

                _itemsSource = value;
                if (_itemsSource is INotifyCollectionChanged newObservable)
                {
                    newObservable.CollectionChanged += OnItemsSourceCollectionChanged;
                }

                OnItemsSourceChanged();
                NotifyDataSetChanged();
            }
        }

        public IMvxTemplateSelector ItemTemplateSelector
        {
            get => _itemTemplateSelector;
            set
            {
                if (ReferenceEquals(_itemTemplateSelector, value))
                {
                    return;
                }

                _itemTemplateSelector = value;
                if (_itemsSource != null)
                {
                    NotifyDataSetChanged();
                }
            }
        }

        public override int ItemCount => CountOf(_itemsSource);

        public virtual object GetItem(int viewPosition) => ElementAt(_itemsSource, viewPosition);

        protected static int CountOf(IEnumerable items) => items is IList list ? list.Count : items?.Cast<object>().Count() ?? 0;

        protected static object ElementAt(IEnumerable items, int index)
        {
            if (items is IList list)
            {
                return index >= 0 && index < list.Count ? list[index] : null;
            }

            return items?.Cast<object>().ElementAtOrDefault(index);
        }

        public override int GetItemViewType(int position) => ItemTemplateSelector?.GetItemViewType(GetItem(position)) ?? 0;

        public override SupportRecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var bindingContext = new MvxAndroidBindingContext(() => parent.Context);
            var itemView = InflateViewForHolder(parent, viewType, bindingContext);
            var holder = CreateViewHolder(itemView, bindingContext, viewType);
            holder.Click += (sender, args) => ExecuteCommandOnItem(ItemClick, holder.DataContext);
            holder.LongClick += (sender, args) => ExecuteCommandOnItem(ItemLongClick, holder.DataContext);
            return holder;
        }

        protected virtual View InflateViewForHolder(ViewGroup parent, int viewType, IMvxBindingContext bindingContext)
        {
            var layoutId = ItemTemplateSelector?.GetItemLayoutId(viewType) ?? 0;
            return new MvxBindingContextOwner(bindingContext).BindingInflate(layoutId, parent, false);
        }

        protected virtual MvxRecyclerViewHolder CreateViewHolder(View itemView, IMvxBindingContext bindingContext, int viewType)
            => new MvxRecyclerViewHolder(itemView, bindingContext);

        public override void OnBindViewHolder(SupportRecyclerView.ViewHolder holder, int position)
        {
            var dataContext = GetItem(position);
            ((IMvxRecyclerViewHolder)holder).DataContext = dataContext;
            OnMvxViewHolderBound(new MvxViewHolderBoundEventArgs(position, dataContext, holder));
        }

        public override void OnViewRecycled(Java.Lang.Object holder)
        {
            (holder as IMvxRecyclerViewHolder)?.BindingContext.ClearAllBindings();
        }

        protected virtual void OnMvxViewHolderBound(MvxViewHolderBoundEventArgs obj) => _mvxViewHolderBound?.Invoke(obj);

        protected virtual void OnItemsSourceChanged()
        {
        }

        protected virtual void OnItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            OnItemsSourceChanged();
            // Only a Replace of a single item gets a per-item notification here. For example,
            // replacing index 3 notifies position AdapterPositionOf(3). Any other change, such as
            // an Add, Remove or Move, redraws the whole list. MvvmCross instead sends ranged
            // insert, remove and move notifications for those actions.
            if (args.Action == NotifyCollectionChangedAction.Replace && args.NewItems?.Count == 1 && args.NewStartingIndex >= 0)
            {
                NotifyItemChanged(AdapterPositionOf(args.NewStartingIndex));
            }
            else
            {
                NotifyDataSetChanged();
            }
        }

        // The adapter position of an ItemsSource index (advanced adapters add header rows).
        protected virtual int AdapterPositionOf(int itemsSourceIndex) => itemsSourceIndex;

        protected static void ExecuteCommandOnItem(ICommand command, object item)
        {
            if (command != null && item != null && command.CanExecute(item))
            {
                command.Execute(item);
            }
        }
    }

    public class MvxBindingContextOwner : IMvxBindingContextOwner
    {
        public MvxBindingContextOwner(IMvxBindingContext bindingContext)
        {
            BindingContext = bindingContext;
        }

        public IMvxBindingContext BindingContext { get; set; }
    }

    public interface IMvxRecyclerViewHolder : IMvxBindingContextOwner
    {
        object DataContext { get; set; }
    }

    public class MvxRecyclerViewHolder : SupportRecyclerView.ViewHolder, IMvxRecyclerViewHolder
    {
        public MvxRecyclerViewHolder(View itemView, IMvxBindingContext context)
            : base(itemView)
        {
            BindingContext = context;
            itemView.Click += (sender, args) => Click?.Invoke(this, EventArgs.Empty);
            itemView.LongClick += (sender, args) => LongClick?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Click;

        public event EventHandler LongClick;

        public IMvxBindingContext BindingContext { get; set; }

        public object DataContext
        {
            get => BindingContext.DataContext;
            set => BindingContext.DataContext = value;
        }
    }
}

namespace MvvmCross.Droid.Support.V7.RecyclerView.Model
{
    public class MvxViewHolderBoundEventArgs : EventArgs
    {
        public MvxViewHolderBoundEventArgs(int itemPosition, object dataContext, global::Android.Support.V7.Widget.RecyclerView.ViewHolder holder)
        {
            ItemPosition = itemPosition;
            DataContext = dataContext;
            Holder = holder;
        }

        public int ItemPosition { get; }

        public object DataContext { get; }

        public global::Android.Support.V7.Widget.RecyclerView.ViewHolder Holder { get; }
    }
}

namespace MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates
{
    public interface IMvxTemplateSelector
    {
        int ItemTemplateId { get; set; }

        int GetItemViewType(object forItemObject);

        int GetItemLayoutId(int fromViewType);
    }

    public class MvxDefaultTemplateSelector : IMvxTemplateSelector
    {
        public MvxDefaultTemplateSelector()
        {
        }

        public MvxDefaultTemplateSelector(int itemTemplateId)
        {
            ItemTemplateId = itemTemplateId;
        }

        public int ItemTemplateId { get; set; }

        public virtual int GetItemViewType(object forItemObject) => 0;

        public virtual int GetItemLayoutId(int fromViewType) => ItemTemplateId;
    }

    public abstract class MvxTemplateSelector<TItem> : IMvxTemplateSelector where TItem : class
    {
        public int ItemTemplateId { get; set; }

        public int GetItemViewType(object forItemObject) => SelectItemViewType(forItemObject as TItem);

        public abstract int GetItemLayoutId(int fromViewType);

        protected abstract int SelectItemViewType(TItem forItemObject);
    }
}
