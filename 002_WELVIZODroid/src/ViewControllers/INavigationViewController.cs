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
using WELVIZO.Droid.Presenters.Attributes;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Support.V7.AppCompat;
using WELVIZO.Extensions;
using MvvmCross.ViewModels;

using MvvmCross.Binding.BindingContext;

using WELVIZO.Droid.Presenters.Hints;
using WELVIZO.Commands.Interfaces;
using WELVIZO.ViewModels.Chat;
using WELVIZO.ViewModels.Lists.Base;
using MvvmCross;
using WELVIZO.Model.SavedSearch;
using WELVIZO.ReadModel.SavedSearch;
using WELVIZO.Services;
using WELVIZO.Messenging.Observers.Messages;
using Android.Support.V7.Widget;
using Android.Support.V7.Widget.Helper;
using WELVIZO.Extensions.Binding.Errors;

using WELVIZO.Resources;
using WELVIZO.Droid.Common.Views;
using WELVIZO.ViewModels.SavedSearch;
using WELVIZO.ViewModels.Search;
using WELVIZO.Droid.Fragments.Routes;
using WELVIZO.Droid.Views.Common.Items.Chat.Participants;

namespace WELVIZO.Droid.ViewControllers {
    /// <summary>
    /// Sets up navigation on the main activity. The activity is passed in, so an implementation can
    /// only do its work after MainActivity exists.
    /// </summary>
    public interface INavigationViewController {
        void Initialize(MainActivity mainActivity);
    }
}
