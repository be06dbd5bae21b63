/*
 * Wires the tablet side bar of the main screen to MainViewModel. Six tab buttons, each an
 * ImageView inside a FrameLayout, run a view model command when tapped and then repaint the whole
 * bar. Every icon gets the unselected tint and every frame the unselected background, and then the
 * tapped tab gets the white tint and the selected background. A profile button opens the same
 * online/offline popup as the phone drawer, a separate sign-out button runs SignOutCommand, and
 * Initialize ends by opening the visitors screen.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Support.V7.View;
using Android.Support.V7.Widget;
using Android.Widget;
using WELVIZO.Droid.Activities;
using View = Android.Views.View;

namespace WELVIZO.Droid.ViewControllers
{
    public class TabletDeviceNavigationViewController : INavigationViewController
    {
        public void Initialize(MainActivity mainActivity)
        {
            var viewModel = mainActivity.ViewModel;
            
            var visitorListItem = mainActivity.FindViewById<ImageView>(Resource.Id.imageViewVisitorsTabButton);
            var visitorListItemLayout = mainActivity.FindViewById<FrameLayout>(Resource.Id.imageViewVisitorsTabButtonLayout);
            var ticketListItem = mainActivity.FindViewById<ImageView>(Resource.Id.imageViewTicketsTabButton);
            var ticketListItemLayout = mainActivity.FindViewById<FrameLayout>(Resource.Id.imageViewTicketsTabButtonLayout);
            var callsListItem = mainActivity.FindViewById<ImageView>(Resource.Id.imageViewCallsTabButton);
            var callsListItemLayout = mainActivity.FindViewById<FrameLayout>(Resource.Id.imageViewCallsTabButtonLayout);
            var agentsListItem = mainActivity.FindViewById<ImageView>(Resource.Id.imageViewAgentsTabButton);
            var agentsListItemLayout = mainActivity.FindViewById<FrameLayout>(Resource.Id.imageViewAgentsTabButtonLayout);
            var knowledgeListItem = mainActivity.FindViewById<ImageView>(Resource.Id.imageViewKnowledgeTabButton);
            var knowledgeListItemLayout = mainActivity.FindViewById<FrameLayout>(Resource.Id.imageViewKnowledgeTabButtonLayout);
            var profileListItem = mainActivity.FindViewById<ImageView>(Resource.Id.imageViewProfileTabButton);
            var profileListItemLayout = mainActivity.FindViewById<FrameLayout>(Resource.Id.imageViewProfileTabButtonLayout);

            // These two lists hold the frames and the icons in the same order. Each tap handler
            // repaints all entries of both lists before highlighting one tab.
            var layoutViews = new List<View>()
            {
                visitorListItemLayout,
                ticketListItemLayout,
                callsListItemLayout,
                agentsListItemLayout,
                knowledgeListItemLayout,
                profileListItemLayout
            };
            
            var listItems = new List<ImageView>()
            {
                visitorListItem,
                ticketListItem,
                callsListItem,
                agentsListItem,
                knowledgeListItem,
                profileListItem
            };

            // Opens a dark-themed popup anchored to view_anchor. Go offline and go online run the
            // matching view model commands, and other items are ignored.
            mainActivity.FindViewById(Resource.Id.imageViewProfileButtonSelector).Click += (e, a) =>
            {
                var view = mainActivity.FindViewById(Resource.Id.view_anchor);
                Android.Widget.PopupMenu popupMenu = new Android.Widget.PopupMenu(new ContextThemeWrapper(mainActivity, Resource.Style.PopupMenu_Dark), view);
                popupMenu.MenuInflater.Inflate(Resource.Menu.popup_navigation_view, popupMenu.Menu);
                popupMenu.MenuItemClick += (s, arg) =>
                {
                    if (arg.Item.ItemId == Resource.Id.action_navigation_go_offline)
                        viewModel.GoOffline.Execute();
                    else if (arg.Item.ItemId == Resource.Id.action_navigation_go_online)
                        viewModel.GoOnline.Execute();
                };

                // Uses reflection on PopupMenu's private mPopup helper to call
                // setForceShowIcon(true), so the items show icons. Any exception is swallowed, and
                // the menu then opens without icons.
                try
                {
                    Java.Lang.Reflect.Field field = popupMenu.Class.GetDeclaredField("mPopup");
                    field.Accessible = true;
                    Java.Lang.Object menuPopupHelper = field.Get(popupMenu);
                    menuPopupHelper.Class.GetDeclaredMethod("setForceShowIcon", Java.Lang.Boolean.Type)
                        .Invoke(menuPopupHelper, true);
                }
                catch (System.Exception)
                {
                }

                popupMenu.Show();
            };

            // The colors are resolved once against the activity theme and captured by every tap
            // handler below.
            var selectedColor = Color.White;
            var disselectedColor = mainActivity.Resources.GetColor(Resource.Color.oldMonsoon, mainActivity.Theme);
            var backgroundNotSelectedColor = mainActivity.Resources.GetColor(Resource.Color.tabBackground, mainActivity.Theme);
            var backgroundSelectedColor = mainActivity.Resources.GetColor(Resource.Color.tabForeground, mainActivity.Theme);

            // Only the visitors frame is highlighted at start, matching the Visitors command run
            // at the end. The icon tints stay as the layout defines them until the first tap.
            visitorListItemLayout.SetBackgroundColor(backgroundSelectedColor);

            // Each handler runs its command first and then repaints. Tapping the tab that is
            // already selected still runs its command again.
            visitorListItemLayout.Click += (e, a) =>
            {
                viewModel.Visitors.Execute();

                foreach (var item in listItems)
                {
                    item.SetColorFilter(disselectedColor);
                }

                foreach (var layoutView in layoutViews)
                {
                    layoutView.SetBackgroundColor(backgroundNotSelectedColor);
                }

                visitorListItem.SetColorFilter(selectedColor);
                visitorListItemLayout.SetBackgroundColor(backgroundSelectedColor);
            };

            // Tickets tab: runs Tickets and then highlights the tickets icon and frame.
            ticketListItemLayout.Click += (e, a) =>
            {
                viewModel.Tickets.Execute();

                foreach (var item in listItems)
                {
                    item.SetColorFilter(disselectedColor);
                }

                foreach (var layoutView in layoutViews)
                {
                    layoutView.SetBackgroundColor(backgroundNotSelectedColor);
                }

                ticketListItem.SetColorFilter(selectedColor);
                ticketListItemLayout.SetBackgroundColor(backgroundSelectedColor);
            };

            // Calls tab: runs Calls and then highlights the calls icon and frame.
            callsListItemLayout.Click += (e, a) =>
            {
                viewModel.Calls.Execute();

                foreach (var item in listItems)
                {
                    item.SetColorFilter(disselectedColor);
                }

                foreach (var layoutView in layoutViews)
                {
                    layoutView.SetBackgroundColor(backgroundNotSelectedColor);
                }

                callsListItem.SetColorFilter(selectedColor);
                callsListItemLayout.SetBackgroundColor(backgroundSelectedColor);
            };

            // Agents tab: runs Agents and then highlights the agents icon and frame.
            agentsListItemLayout.Click += (e, a) =>
            {
                viewModel.Agents.Execute();

                foreach (var item in listItems)
                {
                    item.SetColorFilter(disselectedColor);
                }

                foreach (var layoutView in layoutViews)
                {
                    layoutView.SetBackgroundColor(backgroundNotSelectedColor);
                }

                agentsListItem.SetColorFilter(selectedColor);
                agentsListItemLayout.SetBackgroundColor(backgroundSelectedColor);
            };

            // The knowledge tab runs the FAQ command.
            knowledgeListItemLayout.Click += (e, a) =>
            {
                viewModel.FAQ.Execute();

                foreach (var item in listItems)
                {
                    item.SetColorFilter(disselectedColor);
                }

                foreach (var layoutView in layoutViews)
                {
                    layoutView.SetBackgroundColor(backgroundNotSelectedColor);
                }

                knowledgeListItem.SetColorFilter(selectedColor);
                knowledgeListItemLayout.SetBackgroundColor(backgroundSelectedColor);
            };

            // The profile tab runs ProfileCommand and then highlights the profile icon and frame.
            profileListItemLayout.Click += (e, a) =>
            {
                viewModel.ProfileCommand.Execute();

                foreach (var item in listItems)
                {
                    item.SetColorFilter(disselectedColor);
                }

                foreach (var layoutView in layoutViews)
                {
                    layoutView.SetBackgroundColor(backgroundNotSelectedColor);
                }

                profileListItem.SetColorFilter(selectedColor);
                profileListItemLayout.SetBackgroundColor(backgroundSelectedColor);
            };

            // The sign-out button is in neither list, so tapping it changes no highlight. It calls
            // Execute with no argument.
            mainActivity.FindViewById(Resource.Id.imageViewSignOutTabButton)
                .Click += (e, a) => { viewModel.SignOutCommand.Execute(); };

            // Opens the visitors screen at startup, matching the initial highlight.
            viewModel.Visitors.Execute();
        }
    }
}
