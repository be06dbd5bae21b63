/*
 * Shows each toast message as a long Snackbar styled by ConfigSnackbar with the message's style.
 * The view is fetched from the provider when the message arrives, not at construction. If the
 * provider returns null, the message is dropped.
 */
using System;
using Android.Support.Design.Widget;
using Android.Views;
using WELVIZO.Droid.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Observers.Base;

namespace WELVIZO.Droid.Messenging.Observers
{
    internal class AlerterToastMessageObserver : MvxMessageObserver<ToastMvxMessage>
    {
        private readonly Func<View> _viewProvider;

        public AlerterToastMessageObserver(Func<View> viewProvider) : base(false)
        {
            _viewProvider = viewProvider;
        }

        protected override void OnMessageArrived(ToastMvxMessage messageToHandle)
        {
            var view = _viewProvider.Invoke();
            if (view == null)
                return;

            // The message content is shown with Snackbar.LengthLong whatever the style.
            var snackbar = Snackbar.Make(view, messageToHandle.Content, Snackbar.LengthLong);
            snackbar.ConfigSnackbar(view.Context, messageToHandle.Style);
            snackbar.Show();
        }
    }
}
