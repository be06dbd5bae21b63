/*
 * A messenger message announcing that a visitor was selected, carrying that visitor as a
 * PersonAdapter along with the sender.
 */
using MvvmCross.Plugin.Messenger;
using WELVIZO.Model.People;

namespace WELVIZO.Messenging.Messages.Notifications
{
    public class VisitorSelectedMessage : MvxMessage
    {
        public VisitorSelectedMessage(object sender, PersonAdapter personAdapter) : base(sender)
        {
            PersonAdapter = personAdapter;
        }

        public PersonAdapter PersonAdapter { get; }
    }
}
