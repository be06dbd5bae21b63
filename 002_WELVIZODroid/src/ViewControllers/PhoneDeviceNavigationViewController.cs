/*
 * Wires the phone drawer navigation of the main screen to MainViewModel. The public Initialize
 * finds the drawer and the navigation view, stores the drawer on the activity, and passes both to
 * the private overload. That overload adds the header's online/offline popup and the item-selected
 * handler, then opens the visitors screen. selectedItemId remembers the last checked item, so
 * choosing sign-out, which never becomes checked, leaves the previous item highlighted.
 */
using System;
using Android.Content;
using Android.Support.Design.Widget;
using Android.Support.V4.Widget;
using Android.Support.V7.View;
using Android.Support.V7.Widget;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.ViewModels;
using WELVIZO.ViewModels;
using Java.Lang.Reflect;
using Boolean = Java.Lang.Boolean;
using Android.Views;

namespace WELVIZO.Droid.ViewControllers
{
    public class PhoneDeviceNavigationViewController : INavigationViewController
    {
        /// <summary>
        /// Starts as the visitors item, matching the Visitors command that Initialize runs at the
        /// end.
        /// </summary>
        private int selectedItemId;
        
        private void Initialize(DrawerLayout drawerLayout, NavigationView navigationView, MainViewModel viewModel)
        {
            var headerView = navigationView.GetHeaderView(0);
            var layoutParams = headerView.LayoutParameters;

            // The header button opens a dark-themed popup anchored to view_anchor. Its two items
            // run GoOffline or GoOnline, and any other item is ignored.
            headerView.FindViewById(Resource.Id.imageViewProfileButtonSelector).Click += (e, a) =>
            {
                var view = headerView.FindViewById(Resource.Id.view_anchor);
                PopupMenu popupMenu = new PopupMenu(new Android.Support.V7.View.ContextThemeWrapper(drawerLayout.Context, Resource.Style.PopupMenu_Dark), view);
                popupMenu.MenuInflater.Inflate(Resource.Menu.popup_navigation_view, popupMenu.Menu);
                popupMenu.MenuItemClick += (s, arg) =>
                {
                    if (arg.Item.ItemId == Resource.Id.action_navigation_go_offline)
                        viewModel.GoOffline.Execute();
                    else if (arg.Item.ItemId == Resource.Id.action_navigation_go_online)
                        viewModel.GoOnline.Execute();
                };

                // Uses reflection to reach PopupMenu's private mPopup helper and call
                // setForceShowIcon(true), so the items show their icons. If any step throws, the
                // exception is swallowed and the menu opens without icons.
                try
                {
                    Field field = popupMenu.Class.GetDeclaredField("mPopup");
                    field.Accessible = true;
                    Java.Lang.Object menuPopupHelper = field.Get(popupMenu);
                    menuPopupHelper.Class.GetDeclaredMethod("setForceShowIcon", Boolean.Type).Invoke(menuPopupHelper, true);
                }
                catch (Exception)
                {
                }

                popupMenu.Show();
            };

            selectedItemId = Resource.Id.navigation_item_visitors;

            navigationView
                .NavigationItemSelected += (e, args) =>
            {
                // Selecting the item that is already checked does nothing: the drawer stays open
                // and no command runs.
                if (args.MenuItem.IsChecked)
                {
                    return;
                }

                drawerLayout.CloseDrawer((int)GravityFlags.Left);
                // 250 ms after the drawer starts closing, this records the new item. For sign-out
                // it re-checks the remembered item instead.
                drawerLayout.PostDelayed(
                    () =>
                    {
                    if (args.MenuItem.ItemId != Resource.Id.action_sign_out)
                        selectedItemId = args.MenuItem.ItemId;
                    else
                        navigationView.Menu.FindItem(selectedItemId).SetChecked(true);
                    }
                    , 250);

                // The commands run at once, not after the delay.
                switch (args.MenuItem.ItemId)
                {
                    case Resource.Id.navigation_item_visitors:
                        viewModel.Visitors.Execute();
                        break;
                    case Resource.Id.navigation_item_tickets:
                        viewModel.Tickets.Execute();
                        break;
                    case Resource.Id.navigation_item_calls:
                        viewModel.Calls.Execute();
                        break;
                    case Resource.Id.navigation_item_faq:
                        viewModel.FAQ.Execute();
                        break;
                    case Resource.Id.navigation_item_agents:
                        viewModel.Agents.Execute();
                        break;
                    case Resource.Id.navigation_item_settings:
                        viewModel.SettingsCommand.Execute();
                        break;
                    case Resource.Id.navigation_item_profile:
                        viewModel.ProfileCommand.Execute();
                        break;
                    case Resource.Id.action_sign_out:
                        viewModel.SignOutCommand.Execute(true);
                        break;
                }

                // Sign-out is never marked checked, which is why the delayed step restores the
                // previous highlight.
                if (args.MenuItem.ItemId != Resource.Id.action_sign_out)
                {
                    args.MenuItem.SetChecked(true);
                }
            };

            viewModel.Visitors.Execute();
        }

        public void Initialize(MainActivity mainActivity)
        {
            mainActivity.DrawerLayout = mainActivity.FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
            Initialize(mainActivity.DrawerLayout, mainActivity.FindViewById<NavigationView>(Resource.Id.navigation_view), mainActivity.ViewModel);
        }
    }
}
