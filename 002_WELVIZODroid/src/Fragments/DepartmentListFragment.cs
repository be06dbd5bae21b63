/*
 * Shows the department list. Each time a row is bound, it switches between the department name and
 * a tinted loading spinner according to the item's IsLoading flag. The two views' opacities are
 * set as a pair: loading gives the name 0 and the spinner 1, otherwise the reverse. Because every
 * bind sets both values, a recycled row never keeps the previous item's state.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Views;
using Android.Widget;
using WELVIZO.Droid.Common;
using WELVIZO.Droid.Extensions;
using WELVIZO.Model;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.DepartamentRelated;
using WELVIZO.ViewModels.Operators;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Droid.Support.V7.RecyclerView;
using MvvmCross.Platforms.Android;
using XamarinBindings.MaterialProgressBar;

namespace WELVIZO.Droid.Fragments
{
    [Register("com.welvizo.droid.fragments.DepartmentListFragment")]
    public class DepartmentListFragment : BaseMvxFragment<DepartmentListViewModel, string>
    {
        public DepartmentListFragment() : base(Resource.Layout.department_list_view)
        {
        }

        public DepartmentListFragment(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        protected override void OnCreateViewInflated(View inflatedView, Bundle savedInstanceState)
        {
            base.OnCreateViewInflated(inflatedView, savedInstanceState);

            var recyclerView = inflatedView.FindViewById<MvxRecyclerView>(Resource.Id.mvxRecyclerView);
            var adapter = recyclerView.GetAdapter() as IMvxRecyclerAdapterBindableHolder;

            adapter.MvxViewHolderBound += args =>
            {
                // Rows are expected to carry LoadableItemViewModel<Department> data contexts,
                // since IsLoading is read from the cast result.
                var loadableItem = args.DataContext as LoadableItemViewModel<Department>;

                var departmentNameView = args.Holder.ItemView.FindViewById(Resource.Id.textViewDepartmentName);
                departmentNameView.Alpha = loadableItem.IsLoading ? 0 : 1;

                var loadingIndicatorView = args.Holder.ItemView.FindViewById<ProgressBar>(2131296289);
                // A new indeterminate drawable is created on every bind. SrcIn then tints its
                // visible pixels fully with the colour read from the resource id.
                loadingIndicatorView.IndeterminateDrawable = new IndeterminateProgressDrawable(Activity);
                loadingIndicatorView.IndeterminateDrawable.SetColorFilter(new Color(ContextCompat.GetColor(Activity, 2131034388)), PorterDuff.Mode.SrcIn);
                loadingIndicatorView.Alpha = loadableItem.IsLoading ? 1 : 0;
            };
        }
    }
}
