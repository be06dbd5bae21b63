/*
 * Decides which activity may show a toast message, and holds toasts back for later republishing.
 * The only instance is created by the static constructor, which also registers
 * TransferChatCommandBuilder senders as displayable only in MainActivity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Graphics;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using WELVIZO.Commands.Chat;
using WELVIZO.Droid.Activities;
using WELVIZO.Messenging.Messages;
using WELVIZO.Services;
using Plugin.CurrentActivity;

namespace WELVIZO.Droid
{
    public class SnackbarMessageViewController
    {
        public static SnackbarMessageViewController Instance { get; }

        /// <summary>
        /// Maps a sender type to the one activity type in which its toasts may be shown; sender
        /// types not in the map are allowed in any activity.
        /// </summary>
        Dictionary<Type, Type> _customSnackbarDisplayAtTypeMap = new Dictionary<Type, Type>();
        Queue<ToastMvxMessage> toastQueue = new Queue<ToastMvxMessage>();

        SnackbarMessageViewController()
        {
            Initialize();
        }

        static SnackbarMessageViewController()
        {
            Instance = new SnackbarMessageViewController();
        }

        void Initialize()
        {
            _customSnackbarDisplayAtTypeMap.Add(typeof(TransferChatCommandBuilder), typeof(MainActivity));
        }

        public bool ShouldHandleToast(ToastMvxMessage toastMvxMessage, Type currentActivityType)
        {   
            // Example: a toast from TransferChatCommandBuilder returns true while MainActivity is
            // current and false in any other activity. A toast from an unmapped sender returns
            // true everywhere.
            return !_customSnackbarDisplayAtTypeMap.ContainsKey(toastMvxMessage.Sender.GetType()) || _customSnackbarDisplayAtTypeMap[toastMvxMessage.Sender.GetType()] == currentActivityType;
        }

        public void AddToastMessageToQueue(ToastMvxMessage message)
        {
            toastQueue.Enqueue(message);
        }

        /// <summary>
        /// Drains the queue in first-in, first-out order, publishing each message again through the
        /// messenger so its subscribers receive it once more.
        /// </summary>
        public void ResendToasts()
        {
            while (toastQueue.Any())
            {
                ServicesLocation.Messenger.Publish(toastQueue.Dequeue());
            }
        }
    }
}
