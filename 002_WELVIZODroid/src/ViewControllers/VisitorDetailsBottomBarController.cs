/*
 * Drives the bottom bar of the visitor details screen. The constructor inflates the four-item menu
 * and listens for selections, and each item maps to a navigation command on
 * VisitorDetailsViewModel. The view model is supplied afterwards through the ViewModel property.
 * The first assignment also opens the general details page, so the screen starts there.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Support.V4.View.Animation;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using WELVIZO.Droid.Activities;
using WELVIZO.Droid.ViewModels;
using WELVIZO.ViewModels.Menu;
using WELVIZO.ViewModels.Visitors;
using MvvmCross.Plugin.Color.Platforms.Android;
using XamarinBindings.MaterialProgressBar;
using IOException = System.IO.IOException;
using Object = Java.Lang.Object;

namespace WELVIZO.Droid.ViewControllers
{
    public class VisitorDetailsBottomBarController
    {
        private VisitorDetailsViewModel _viewModel;

        public VisitorDetailsBottomBarController(BottomNavigationView bottomNavigationView)
        {
            // The menu must be inflated before selections can arrive. The handler reads ViewModel
            // when a selection happens, not at subscription time.
            bottomNavigationView.InflateMenu(Resource.Menu.memu_visitor_details_bottom_bar);
            bottomNavigationView.NavigationItemSelected += _bottomNavigationView_NavigationItemSelected;
        }

        private void _bottomNavigationView_NavigationItemSelected(object sender, 
                                                                  BottomNavigationView.NavigationItemSelectedEventArgs e)
        {
            // Item ids not listed below are ignored.
            switch (e.Item.ItemId)
            {
                case Resource.Id.action_visitor_btn_details_general:
                    ViewModel.NavigateToDetailsGeneral.Execute();
                    break;
                case Resource.Id.action_visitor_btn_navigation_history:
                    ViewModel.NavigateToVisitorNavHistory.Execute();
                    break;
                case Resource.Id.action_visitor_btn_call_history:
                    ViewModel.NavigateToVisitorCallHistory.Execute();
                    break;
                case Resource.Id.action_visitor_btn_notes:
                    ViewModel.NavigateToNotes.Execute();
                    break;
            }
        }

        public VisitorDetailsViewModel ViewModel
        {
            get
            {
                return _viewModel;
            }
            set
            {
                // Navigation fires only when the previous value was null. Setting view model A and
                // then B runs NavigateToDetailsGeneral once, on A. Setting null and then C runs it
                // again, on C.
                var initViewModel = _viewModel == null;
                _viewModel = value;
                if (initViewModel)
                {
                    ViewModel.NavigateToDetailsGeneral.Execute();
                }
            }
        }
    }
}
