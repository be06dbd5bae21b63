/*
 * While a long operation runs, swaps a toolbar menu item's action view for an inflated progress
 * bar with an indeterminate drawable. When the operation finishes, it clears the action view so
 * the item shows normally again. The menu and the item are looked up again on each callback
 * through the provider and id.
 */
using System;
using Android.App;
using Android.Views;
using Android.Widget;
using XamarinBindings.MaterialProgressBar;

namespace WELVIZO.Droid.Messenging.Observers
{
    internal class ReplaceNavigationItemWithProgressOnLongOperationMessageObserver : ExecuteCodeOnLongOperationMessageObserver
    {
        public ReplaceNavigationItemWithProgressOnLongOperationMessageObserver(Activity activity, Func<IMenu> menuProvider, int itemToReplaceId)
            : base(() =>
            {
                // The item is found by id on the menu fetched now, not cached, so a rebuilt menu
                // is handled.
                IMenuItem itemToReplace = menuProvider.Invoke().FindItem(itemToReplaceId);
                var progressView = ((LayoutInflater) activity.BaseContext.GetSystemService(Application.LayoutInflaterService)).Inflate(Resource.Layout.progress_bar_toolbar_item, null);

                progressView.FindViewById<ProgressBar>(2131296312)
                    .IndeterminateDrawable = new IndeterminateProgressDrawable(activity);

                // Setting an action view makes the toolbar show the progress bar in place of the
                // item's normal look.
                itemToReplace.SetActionView(progressView);
            }, () =>
            {
                // Resetting the action view to null brings back the item's normal appearance.
                menuProvider.Invoke().FindItem(itemToReplaceId).SetActionView(null);
            })
        {
        }
    }
}
