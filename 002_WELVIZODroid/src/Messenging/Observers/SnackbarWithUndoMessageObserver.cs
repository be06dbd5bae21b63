/*
 * Shows a Snackbar with an undo action for each message, using the view the provider returns at
 * that moment. The duration comes from the message, undo text is white, and the background is red
 * for the Error style and a resource colour otherwise. A callback runs the message's
 * AfterHiddenAction whenever the bar is dismissed by anything other than the undo click. If the
 * provider returns null, nothing is shown.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.Content;
using Android.Views;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Observers.Base;

namespace WELVIZO.Droid.Messenging.Observers
{
    internal class SnackbarWithUndoMessageObserver : MvxMessageObserver<ToastWithUndoMvxMessage>
    {
        private readonly Func<View> _viewProvider;

        public SnackbarWithUndoMessageObserver(Func<View> viewProvider) : base(false)
        {
            _viewProvider = viewProvider;
        }

        protected override void OnMessageArrived(ToastWithUndoMvxMessage messageToHandle)
        {
            var view = _viewProvider.Invoke();
            if (view != null)
            {
                // The TimeSpan is turned into milliseconds, for example 4 seconds gives 4000.
                // AddCallback returns the base bar type, so the chain is cast back to Snackbar.
                var snackbar = Snackbar.Make(view, messageToHandle.Content, (int) messageToHandle.Duration.TotalMilliseconds)
                    .SetAction(messageToHandle.UndoText, x => messageToHandle.UndoAction())
                    .SetActionTextColor((int) Color.White)
                    .AddCallback(new SnackbarCallback(messageToHandle.AfterHiddenAction)) as Snackbar;

                var color = new Color(ContextCompat.GetColor(view.Context, 2131034388));

                CoordinatorLayout.LayoutParams barParams =
                    (CoordinatorLayout.LayoutParams) snackbar.View.LayoutParameters;
                
                var barView = snackbar.View;
                // Only ToastStyle.Error turns the bar red; every other style uses the colour read
                // from the resource id above.
                barView.SetBackgroundColor(messageToHandle.Style == ToastMvxMessage.ToastStyle.Error ? Color.Red : color);
                barView.LayoutParameters = barParams;

                snackbar.Show();
            }
        }

        /// <summary>
        /// Translates the bar's dismissal events into the message's after-hidden action.
        /// </summary>
        private class SnackbarCallback : BaseTransientBottomBar.BaseCallback
        {
            private readonly Action _snackbarDismissedNotByAction;

            /// <summary>
            /// Used when the runtime rebuilds the wrapper around an existing Java object; the
            /// action field stays unset on this path.
            /// </summary>
            public SnackbarCallback(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            /// <summary>
            /// Holds the action to run when the bar closes by timeout, swipe or replacement, and
            /// not by the undo button.
            /// </summary>
            public SnackbarCallback(Action snackbarDismissedNotByAction)
            {
                _snackbarDismissedNotByAction = snackbarDismissedNotByAction;
            }
            
            public override void OnDismissed(Java.Lang.Object transientBottomBar, int e)
            {
                base.OnDismissed(transientBottomBar, e);
                // The after-hidden action runs on every dismissal but the undo click.
                if (e != BaseTransientBottomBar.BaseCallback.DismissEventAction)
                {
                   _snackbarDismissedNotByAction();
                }
            }
        }
    }
}
