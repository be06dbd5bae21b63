/*
 * Shows an Android date picker dialog and turns the user's choice into an awaitable DateTime.
 * PickDate builds the dialog with two listeners that share one TaskCompletionSource.
 * DateSetListener completes it with the picked date and CancelListener marks it canceled. PickDate
 * shows and styles the dialog, then awaits that task.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace WELVIZO.Droid.Services
{
    public class DatePickerService
    {
        public static async Task<DateTime> PickDate(Context context, DateTime startDate)
        {
            var datePickedTaskCompletionSource = new TaskCompletionSource<DateTime>();
            var dateTaskCompletionSource = new TaskCompletionSource<DateTime>();
            var dateSetListener = new DateSetListener(dateTaskCompletionSource);

            // Android's picker counts months from 0 while DateTime counts from 1, so a start date
            // in March (Month 3) opens the picker at month 2.
            var datePickerDialog = new DatePickerDialog(context, Resource.Style.DatePickerThemeStyle, dateSetListener, startDate.Year, startDate.Month-1, startDate.Day);

            datePickerDialog.SetOnCancelListener(new CancelListener(dateTaskCompletionSource));
            datePickerDialog.Show();

            // The dialog's buttons are created when it is shown, so they can only be fetched and
            // tinted after Show().
            var cancelButton = datePickerDialog.GetButton((int)DialogButtonType.Negative);
            cancelButton.BackgroundTintList = ColorStateList.ValueOf(Color.White);
            var purple = Color.ParseColor("#5236d7");
            cancelButton.SetTextColor(purple);

            var okButton = datePickerDialog.GetButton((int)DialogButtonType.Positive);
            okButton.BackgroundTintList = ColorStateList.ValueOf(Color.White);
            okButton.SetTextColor(purple);

            // If the dialog is canceled the task is canceled, so this await throws
            // TaskCanceledException out of PickDate instead of returning a date.
            var result = await dateTaskCompletionSource.Task;

            datePickedTaskCompletionSource.SetResult(result);

            return result;
        }

        private class DateSetListener: Java.Lang.Object, DatePickerDialog.IOnDateSetListener
        {
            private readonly TaskCompletionSource<DateTime> _dateTaskCompletionSource;

            public DateSetListener(TaskCompletionSource<DateTime> dateTaskCompletionSource)
            {
                _dateTaskCompletionSource = dateTaskCompletionSource;
            }

            public void OnDateSet(DatePicker p0, int p1, int p2, int p3)
            {
                // The month arrives zero-based, so 1 is added: 11 becomes 12, which is December.
                var date = new DateTime(p1, p2+1, p3);
                _dateTaskCompletionSource.SetResult(date);
            }
        }

        private class CancelListener : Java.Lang.Object, IDialogInterfaceOnCancelListener
        {
            private readonly TaskCompletionSource<DateTime> _taskToCancel;

            public CancelListener(TaskCompletionSource<DateTime> taskToCancel)
            {
                _taskToCancel = taskToCancel;
            }

            public void OnCancel(IDialogInterface dialog)
            {
                _taskToCancel.SetCanceled();
            }
        }
    }
}
