// Stand-in for MvvmCross's Android layer (MvvmCross.Platforms.Android.Binding.BindingContext): only the members WELVIZO calls.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using MvvmCross.Binding.Binders;
using MvvmCross.Binding.BindingContext;

namespace MvvmCross.Platforms.Android.Binding.BindingContext
{
    // A binding context that knows the Android context its layouts are inflated in.
    public class MvxAndroidBindingContext : MvxBindingContext
    {
        private readonly Func<Context> _contextProvider;

        public MvxAndroidBindingContext(Func<Context> contextProvider, object dataContext = null)
            : base(dataContext)
        {
            _contextProvider = contextProvider;
        }

        public Context Context => _contextProvider() ?? global::Android.App.Application.Context;
    }

    public static class MvxBindingContextOwnerExtensions
    {
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
            => owner.BindingInflate(resourceId, viewGroup, viewGroup != null);

        // Inflates the layout in the owner's context, then binds every new view whose layout
        // attributes hold MvxBind (any prefix) against the owner's binding context.
        public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup, bool attachToRoot)
        {
            var context = (owner.BindingContext as MvxAndroidBindingContext)?.Context ?? global::Android.App.Application.Context;
            var before = attachToRoot && viewGroup != null ? Children(viewGroup).ToList() : null;
            // Unlike MvvmCross, which binds each view through a layout inflater factory as the
            // view is created, this stub inflates the whole layout first and then walks the new
            // views to bind them.
            var view = LayoutInflater.From(context).Inflate(resourceId, viewGroup, attachToRoot);
            var newRoots = before == null ? new[] { view } : Children(viewGroup).Where(child => !before.Contains(child)).ToArray();
            var views = new List<View>();
            foreach (var root in newRoots)
            {
                Collect(root, views);
            }

            foreach (var each in views)
            {
                if (each is MvvmCross.Droid.Support.V7.RecyclerView.MvxRecyclerView recyclerView)
                {
                    recyclerView.ParentBindingContext = owner.BindingContext;
                }

                BindView(owner.BindingContext, each);
            }

            return view;
        }

        public static void BindView(IMvxBindingContext bindingContext, View view)
        {
            var bindingText = view.InflatedAttributes?.GetAttributeValue(null, "MvxBind");
            if (string.IsNullOrWhiteSpace(bindingText))
            {
                return;
            }

            foreach (var binding in Mvx.IoCProvider.Resolve<IMvxBinder>().Bind(bindingContext.DataContext, view, bindingText))
            {
                bindingContext.RegisterBinding(view, binding);
            }
        }

        private static void Collect(View view, List<View> views)
        {
            views.Add(view);
            if (view is ViewGroup group)
            {
                foreach (var child in Children(group))
                {
                    Collect(child, views);
                }
            }
        }

        private static IEnumerable<View> Children(ViewGroup group)
        {
            for (var i = 0; i < group.ChildCount; i++)
            {
                yield return group.GetChildAt(i);
            }
        }
    }
}
