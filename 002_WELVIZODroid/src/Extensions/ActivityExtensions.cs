/*
 * Extension methods for activities cover several jobs: hiding the soft keyboard, attaching and
 * detaching a keyboard visibility listener on the content root, showing AppCompat alert dialogs,
 * setting up the support toolbar, and reading the status bar height and a tablet flag. The dialog
 * and keyboard helpers return the activity they were called on, so calls can be chained. Dialog
 * results reach the caller only through callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using WELVIZO.Droid.Common.Views;
using WELVIZO.Droid.Extensions.ActionWrappers;
using WELVIZO.Model.AddForm;
using AlertDialog = Android.Support.V7.App.AlertDialog;
using Toolbar = Android.Support.V7.Widget.Toolbar;

namespace WELVIZO.Droid.Extensions
{
	public static class ActivityExtensions
	{
		/// <summary>
		/// Lets ShowQuestionDialog route a back press or an outside tap to the same callback as its
		/// negative button.
		/// </summary>
		private class CancelListenerWrapper : Java.Lang.Object, IDialogInterfaceOnCancelListener
		{
			private readonly Action _onCancel;

			public CancelListenerWrapper(Action onCancel)
			{
				_onCancel = onCancel;
			}

			public CancelListenerWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer)
				: base(handle, transfer)
			{
			}

			public void OnCancel(IDialogInterface dialog)
			{
				_onCancel();
			}
		}

		public static Activity HideKeyboard(this Activity activity)
		{
			// Without a focused view there is no window token to hide the keyboard from, so
			// nothing is done and the activity is returned as is, even when it is null.
			var token = activity?.CurrentFocus?.WindowToken;

			if (token != null)
			{
				var inputMethodManager = activity.GetSystemService(Context.InputMethodService).JavaCast<InputMethodManager>();
				inputMethodManager.HideSoftInputFromWindow(token, HideSoftInputFlags.None);

				activity.CurrentFocus.ClearFocus();
			}

			return activity;
		}

		public static KeyboardVisibilityGlobalLayoutListener SetKeyboardVisibilityListener(this Activity activity, Action onKeyboardShown, Action onKeyboardHidden)
		{
			var activityRoot = activity.FindViewById(Android.Resource.Id.Content);
			var listener = new KeyboardVisibilityGlobalLayoutListener(activityRoot, onKeyboardShown, onKeyboardHidden);
			activityRoot.ViewTreeObserver.AddOnGlobalLayoutListener(listener);
			// Keep the returned listener: RemoveKeyboardVisibilityListener needs this same
			// instance, on the same activity, to detach it.
			return listener;
		}

		public static void RemoveKeyboardVisibilityListener(this Activity activity, KeyboardVisibilityGlobalLayoutListener listener)
		{
			var activityRoot = activity.FindViewById(Android.Resource.Id.Content);
			activityRoot.ViewTreeObserver.RemoveOnGlobalLayoutListener(listener);
		}

		public static AppCompatActivity ShowMessageDialog(this AppCompatActivity activity, string title, string content, Action onMessageClosed = null)
		{
			// The dismiss wrapper calls its action without a null check, so a missing callback
			// becomes a no-op; dismissal covers the ok button and back or outside taps alike.
			onMessageClosed = onMessageClosed ?? (() => { });

			new AlertDialog.Builder(activity)
				.SetIcon(Resource.Drawable.logo)
				.SetTitle(title)
				.SetMessage(content)
				.SetPositiveButton("ok", (e, a) => { })
				.SetOnDismissListener(new DismissActionListenerForDialogWrapper(onMessageClosed))
				.Show();

			return activity;
		}

		public static AppCompatActivity ShowSingleChoiceDialog(this AppCompatActivity activity, string title, int selectedIndex, IEnumerable<string> items, Action<string> onItemSelected)
		{
			// Stays -1 until the user taps a row, so pressing ok without tapping calls nothing
			// even when selectedIndex pre-checked a row; e.g. selectedIndex 2 then ok leaves -1
			// and skips onItemSelected.
			var selectedItem = -1;
			var itemsArray = items.ToArray();

			new AlertDialog.Builder(activity)
				.SetIcon(Resource.Drawable.logo)
				.SetTitle(title)
				.SetSingleChoiceItems(itemsArray, selectedIndex, (sender, args) => selectedItem = args.Which)
				.SetNegativeButton("cancel", (e, a) => { })
				.SetPositiveButton("ok", (e, a) =>
				{
					if (selectedItem != -1)
					{
						onItemSelected(itemsArray[selectedItem]);
					}
				})
				.SetOnDismissListener(new DismissActionListenerForDialogWrapper(() => { }))
				.Show();

			return activity;
		}

		/// <summary>
		/// One of a form's choices (form window, department, status, a drop-down field) is picked
		/// from a list of their names.
		/// </summary>
		public static AppCompatActivity ShowSingleChoiceDialog(this AppCompatActivity activity, SelectItemForm form)
		{
			var choices = form.Items.ToList();
			var names = choices.Select(x => x.ToString()).ToList();
			// IndexOf gives -1 when the current item is not in the list, which leaves no row
			// checked; the picked name is mapped back by its first match, so with names A, B, A,
			// picking the third row selects the first choice.
			return activity.ShowSingleChoiceDialog(form.Name, choices.IndexOf(form.SelectedItem), names,
				itemSelected => form.SelectedItem = choices[names.IndexOf(itemSelected)]);
		}

		public static AppCompatActivity ShowMultiChoiceDialog(this AppCompatActivity activity, string title, IEnumerable<int> selectedIndexes, IEnumerable<string> items, Action<IEnumerable<string>> onItemsSelected)
		{
			// Holds the checked indexes; each checkbox change adds or removes its index, and
			// cancel discards the set.
			var selectedItems = new HashSet<int>(selectedIndexes);

			var itemsArray = items.ToArray();
			var selectedItemsArray = items.Select((item, index) => selectedIndexes.Contains(index)).ToArray();

			new AlertDialog.Builder(activity)
				.SetIcon(Resource.Drawable.logo)
				.SetTitle(title)
				.SetMultiChoiceItems(itemsArray, selectedItemsArray, (sender, args) =>
				{
					if (!args.IsChecked && selectedItems.Contains(args.Which))
					{
						selectedItems.Remove(args.Which);
					}

					if (args.IsChecked && !selectedItems.Contains(args.Which))
					{
						selectedItems.Add(args.Which);
					}
				})
				.SetNegativeButton("cancel", (e, a) => { })
				.SetPositiveButton("ok", (e, a) =>
				{
					// Results follow item order, not click order: items a, b, c with index 2
					// preselected and then a checked give a, c; indexes outside the items are
					// ignored.
					var resultItems = itemsArray.Where((item, index) => selectedItems.Contains(index)).ToList();
					onItemsSelected(resultItems);
				})
				.SetOnDismissListener(new DismissActionListenerForDialogWrapper(() => { }))
				.Show();

			return activity;
		}

		public static AppCompatActivity ShowQuestionDialog(this AppCompatActivity activity, string title, string content, Action onOk, Action onCancel)
		{
			// The negative button dismisses without cancelling, and the cancel listener catches
			// back presses and outside taps, so onCancel runs once however the user declines.
			new AlertDialog.Builder(activity)
				.SetIcon(Resource.Drawable.logo)
				.SetTitle(title)
				.SetMessage(content)
				.SetPositiveButton("ok", (e, a) => onOk?.Invoke())
				.SetNegativeButton("no, thanks", (e, a) => onCancel?.Invoke())
				.SetOnCancelListener(new CancelListenerWrapper(() => onCancel?.Invoke()))
				.Show();

			return activity;
		}

		public static Toolbar SetupToolbar(this AppCompatActivity activity, string title, int resourceId = Resource.Id.toolbar,
			bool isGoBackEnabled = true)
		{
			var toolbar = activity.FindViewById<Toolbar>(resourceId);
			var centerTitleTextView = activity.FindViewById<TextView>(Resource.Id.toolbar_title);

			// When the layout has its own centered title view, that view gets the title and a tag
			// marking it as coming from the layout, and the toolbar's built-in title is emptied so
			// the title shows only once.
			if (centerTitleTextView != null)
			{
				centerTitleTextView.SetTag(Resource.Id.toolbartitle_loadedfromlayout, new Java.Lang.Boolean(true));
				centerTitleTextView.Text = title;
				toolbar.Title = string.Empty;
			}
			else
			{
				toolbar.Title = title;
			}

			// NightMask isolates the night bits of the UI mode; night mode gets white text and any
			// other value dark gray.
			var uiMode = activity.Resources.Configuration.UiMode & UiMode.NightMask;
			var color = new Color(50, 50, 50);

			if (uiMode == UiMode.NightYes)
			{
				color = Color.White;
			}

			toolbar?.SetSubtitleTextColor(color);

			toolbar?.SetTitleTextColor(color);

			activity.SetSupportActionBar(toolbar);

			// SupportActionBar exists only after SetSupportActionBar, so this call must follow it.
			activity.SupportActionBar.SetDisplayHomeAsUpEnabled(isGoBackEnabled);

			return toolbar;
		}

		public static int GetStatuBarHeight(this AppCompatActivity activity)
		{
			var statuBarHeight = 0;
			var resourceId = activity.Resources.GetIdentifier("status_bar_height", "dimen", "android");

			// GetIdentifier returns 0 when the system dimension is missing; a fixed dp value is
			// then scaled by density, e.g. 24 at density 2.0 on SDK 23 or later gives 48 pixels.
			if (resourceId > 0)
			{
				statuBarHeight = activity.Resources.GetDimensionPixelSize(resourceId);
			}
			else
			{
				var topCorrection = 25;
				if ((int)Build.VERSION.SdkInt >= 23)
				{
					topCorrection = 24;
				}

				statuBarHeight = (int)(topCorrection * activity.Resources.DisplayMetrics.Density);
			}

			return statuBarHeight;
		}

		public static bool IsRunningOnTabletDevice(this Activity activity)
		{
			return activity.Resources.GetBoolean(Resource.Boolean.istablet);
		}
	}
}
