using System;
using System.Threading.Tasks;

namespace WELVIZO.Messenging.Messages
{
    /// <summary>
    /// A toast offering to undo what was just done. When it goes away without an undo, the
    /// postponed action runs; the undo action reverts the change on screen.
    /// </summary>
    public class ToastWithUndoMvxMessage : ToastMvxMessage
    {
        private readonly Func<Task> _afterHiddenAction;
        private readonly Action _undoAction;

        public ToastWithUndoMvxMessage(object sender, string content, Func<Task> afterHiddenAction, Action undoAction) : base(sender, content)
        {
            _afterHiddenAction = afterHiddenAction;
            _undoAction = undoAction;
        }

        public TimeSpan Duration { get; set; } = TimeSpan.FromSeconds(3.5);

        public string UndoText { get; set; } = "Undo";

        public Action AfterHiddenAction => () => _afterHiddenAction();

        public void UndoAction()
        {
            _undoAction();
        }
    }
}
