using System;
using MvvmCross.Plugin.Messenger;

namespace WELVIZO.Messenging.Messages
{
    /// <summary>
    /// Asks the user a yes/no question; the view runs OnYes or OnNo with the answer.
    /// </summary>
    public class QuestionMessageDialogMvxMessage : MvxMessage
    {
        public QuestionMessageDialogMvxMessage(string title, string content, object sender) : base(sender)
        {
            Title = title;
            Content = content;
        }

        public string Title { get; }

        public string Content { get; }

        public Action OnYes { get; set; } = () => { };

        public Action OnNo { get; set; } = () => { };
    }
}
