// Stand-in for MvvmCross's Android layer (MvvmCross.Droid.Support.V7.RecyclerView): only the members WELVIZO calls.
using System;
using System.Collections;
using System.Linq;
using System.Windows.Input;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Util;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView.ItemTemplates;

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
    // A recycler view whose adapter shows ItemsSource through item templates. Layout attributes:
    // MvxItemTemplate (a layout) and MvxTemplateSelector (a type name). A LinearLayoutManager is set.
    public class MvxRecyclerView : global::Android.Support.V7.Widget.RecyclerView
    {
        public MvxRecyclerView(Context context, IAttributeSet attrs)
            : this(context, attrs, 0, new MvxRecyclerAdapter())
        {
        }

        public MvxRecyclerView(Context context, IAttributeSet attrs, int defStyle, IMvxRecyclerAdapter adapter)
            : base(context, attrs, defStyle)
        {
            // This stub always installs a new LinearLayoutManager, replacing any layout manager
            // named in the layout XML. MvvmCross sets its own guarded linear layout manager only
            // when none is set yet.
            SetLayoutManager(new LinearLayoutManager(context));
            if (adapter == null)
            {
                return;
            }

            adapter.ItemTemplateSelector = MvxRecyclerViewAttributes.BuildTemplateSelector(attrs);
            Adapter = adapter;
        }

        // The binding context this view's layout was inflated with (set by BindingInflate).
        public IMvxBindingContext ParentBindingContext { get; set; }

        public new IMvxRecyclerAdapter Adapter
        {
            get => GetAdapter() as IMvxRecyclerAdapter;
            set
            {
                var old = Adapter;
                if (old != null && value != null)
                {
                    value.ItemsSource = old.ItemsSource;
                    value.ItemTemplateSelector = value.ItemTemplateSelector ?? old.ItemTemplateSelector;
                    value.ItemClick = old.ItemClick;
                    value.ItemLongClick = old.ItemLongClick;
                }

                SetAdapter((global::Android.Support.V7.Widget.RecyclerView.Adapter)value);
            }
        }

        public IEnumerable ItemsSource
        {
            get => Adapter.ItemsSource;
            set => Adapter.ItemsSource = value;
        }

        public int ItemTemplateId
        {
            get => Adapter.ItemTemplateSelector?.ItemTemplateId ?? 0;
            set
            {
                if (Adapter.ItemTemplateSelector == null)
                {
                    Adapter.ItemTemplateSelector = new MvxDefaultTemplateSelector(value);
                }
                else
                {
                    Adapter.ItemTemplateSelector.ItemTemplateId = value;
                    Adapter.NotifyDataSetChanged();
                }
            }
        }

        public IMvxTemplateSelector ItemTemplateSelector
        {
            get => Adapter.ItemTemplateSelector;
            set => Adapter.ItemTemplateSelector = value;
        }

        public ICommand ItemClick
        {
            get => Adapter.ItemClick;
            set => Adapter.ItemClick = value;
        }

        public ICommand ItemLongClick
        {
            get => Adapter.ItemLongClick;
            set => Adapter.ItemLongClick = value;
        }
    }

    public static class MvxRecyclerViewAttributes
    {
        public static IMvxTemplateSelector BuildTemplateSelector(IAttributeSet attrs)
        {
            var selector = CreateNamed<IMvxTemplateSelector>(attrs, "MvxTemplateSelector");
            var itemTemplateId = attrs?.GetAttributeResourceValue(null, "MvxItemTemplate", 0) ?? 0;
            if (itemTemplateId == 0)
            {
                itemTemplateId = attrs?.GetAttributeResourceValue(null, "MvxTemplate", 0) ?? 0;
            }

            if (selector == null)
            {
                return itemTemplateId != 0 ? new MvxDefaultTemplateSelector(itemTemplateId) : null;
            }

            if (itemTemplateId != 0)
            {
                selector.ItemTemplateId = itemTemplateId;
            }

            return selector;
        }

        // An instance of the type named by the attribute ("Full.Type.Name" or "Full.Type.Name, Assembly").
        public static T CreateNamed<T>(IAttributeSet attrs, string attributeName) where T : class
        {
            var typeName = attrs?.GetAttributeValue(null, attributeName);
            if (string.IsNullOrWhiteSpace(typeName))
            {
                return null;
            }

            var type = Type.GetType(typeName.Trim())
                ?? AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName.Split(',')[0].Trim())).FirstOrDefault(t => t != null)
                ?? throw new Exceptions.MvxException("Type not found for {0}: {1}", attributeName, typeName);
            return (T)Activator.CreateInstance(type);
        }
    }
}
