/*
 * Shows a message dialog with the message's title, text and dismiss action on the activity from
 * GetActivity. The error branch of Handle is empty, so when the lookup fails nothing is shown and
 * nothing is reported.
 */
using System;
using Android.Support.V7.App;
using WELVIZO.Droid.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.Utilities;

namespace WELVIZO.Droid.Messenging.Observers
{
    internal class MessageDialogObserver : ActivityMessageObserver<MessageMvxDialog>
    {
        public MessageDialogObserver(WeakReference<AppCompatActivity> activityReference) : base(activityReference)
        {
        }

        protected override void OnMessageArrived(MessageMvxDialog messageToHandle)
        {
            var activityResponse = GetActivity();
            activityResponse.Handle(() =>
            {
                // ActionOnDismiss is passed through to the dialog unchanged.
                activityResponse.Results.ShowMessageDialog(messageToHandle.Title, messageToHandle.Message, messageToHandle.ActionOnDismiss);
            },
            error =>
            {
            });
        }
    }
}
