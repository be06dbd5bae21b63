/*
 * Messenger payload describing a dialog to show: its title, message text, OK button caption and a
 * callback to run on dismissal.
 */
using System;
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages
{
    public class MessageMvxDialog : MvxMessage
    {
        public MessageMvxDialog(object sender) : base(sender)
        {
        }

        public string Title { get; set; }

        public string Message { get; set; }

        public string ButtonOkCaption { get; set; }

        public Action ActionOnDismiss { get; set; } = () => { };
    }
}
