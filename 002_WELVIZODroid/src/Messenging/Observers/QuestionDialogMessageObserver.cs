/*
 * Shows a yes/no dialog with the message's title and content on the activity from GetActivity. The
 * error branch of Handle is empty, so a failed lookup shows no dialog and runs neither answer
 * callback.
 */
using System;
using Android.Support.V7.App;
using WELVIZO.Droid.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.Utilities;

namespace WELVIZO.Droid.Messenging.Observers
{
    internal class QuestionDialogMessageObserver : ActivityMessageObserver<QuestionMessageDialogMvxMessage>
    {
        public QuestionDialogMessageObserver(WeakReference<AppCompatActivity> activityReference) : base(activityReference)
        {
        }

        protected override void OnMessageArrived(QuestionMessageDialogMvxMessage messageToHandle)
        {
            var activityResponse = GetActivity();
            activityResponse.Handle(() =>
            {
                // OnYes and OnNo go to the dialog unchanged, so the answer is handled by the code
                // that sent the message.
                activityResponse.Results.ShowQuestionDialog(messageToHandle.Title, messageToHandle.Content, messageToHandle.OnYes, messageToHandle.OnNo);
            },
            error =>
            {
            });
        }
    }
}
