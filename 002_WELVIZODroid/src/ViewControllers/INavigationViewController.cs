/*
 * Declares a one-method contract through which a navigation view controller receives the
 * MainActivity instance it works with.
 */
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Runtime;
using Android.Views;
using Android.Graphics;
using Android.Content;
using WELVIZO.Droid.Activities;
using Android.Widget;
using MvvmCross.Droid.Support.V7.RecyclerView;
using WELVIZO.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using WELVIZO.Extensions;
using MvvmCross.ViewModels;

using MvvmCross.Binding.BindingContext;

using WELVIZO.ViewModels.Chat;
using MvvmCross;
using WELVIZO.Services;
using Android.Support.V7.Widget;

using WELVIZO.Resources;
using WELVIZO.Droid.Common.Views;

namespace WELVIZO.Droid.ViewControllers {
    public interface INavigationViewController {
        /// <summary>
        /// Takes the concrete activity rather than a view model, so implementations work directly
        /// with MainActivity's members.
        /// </summary>
        void Initialize(MainActivity mainActivity);
    }
}
