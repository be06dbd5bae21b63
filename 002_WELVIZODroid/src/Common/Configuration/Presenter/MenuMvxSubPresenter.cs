/*
 * Subpresenter that takes show requests for any BaseMenuViewModel subtype and declines activity,
 * fragment and close requests. For a show, it resolves the current top activity, asks the view
 * model for its menu items and lists their names in an AlertDialog.
 */
using System.Linq;
using Android.Support.V7.App;
using WELVIZO.ViewModels.Base;
using MvvmCross;
using MvvmCross.Platforms.Android;
using MvvmCross.ViewModels;

namespace WELVIZO.Droid.Common.Configuration.Presenter
{
    /// <summary>
    /// Shows a menu view model as a list of its items over the current screen; picking an item
    /// runs the item's command.
    /// </summary>
    public class MenuMvxSubPresenter : MvxSubpresenter
    {
        public override bool ShouldHandleShowRequest(MvxViewModelRequest request) => typeof(BaseMenuViewModel).IsAssignableFrom(request.ViewModelType);

        public override void HandleShowRequest(MvxViewModelRequest request)
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity as AppCompatActivity;
            // Only an instance request carries the view model. The items are copied into a list so
            // that the click handler can index them by position.
            var items = ((request as MvxViewModelInstanceRequest)?.ViewModelInstance as BaseMenuViewModel).GetMenuItems().ToList();
            new AlertDialog.Builder(activity)
                .SetItems(items.Select(x => x.Name).ToArray(), (sender, args) => items[args.Which].ItemInvokedAction.Execute())
                .Show();
        }

        public override bool ShouldHandleShowActivityRequest(MvxViewModelRequest request) => false;

        public override bool ShouldHandleShowFragmentRequest(MvxViewModelRequest request) => false;

        public override bool ShouldHandleCloseRequest(IMvxViewModel viewModel) => false;
    }
}
