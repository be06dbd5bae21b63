// Stand-in for Mono.Android (Android.App dialogs): dialogs keep what was set; Show() lists them in Dialog.Showing; buttons can be pressed.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        private static readonly List<Dialog> showing = new List<Dialog>();
        private IDialogInterfaceOnCancelListener cancelListener;
        private IDialogInterfaceOnDismissListener dismissListener;
        private bool created;

        public Dialog(Context context) : this(context, 0)
        {
        }

        public Dialog(Context context, int themeResId)
        {
            // With a theme of 0 the context is used unchanged here, whereas Android wraps it with
            // the default dialog theme taken from the context's dialogTheme attribute.
            Context = themeResId == 0 ? context : new ContextThemeWrapper(context, themeResId);
            Window = new Window(Context);
        }

        protected Dialog(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        // Stand-in only: the dialogs showing now, oldest first.
        public static IReadOnlyList<Dialog> Showing
        {
            get
            {
                lock (showing)
                {
                    return showing.ToList();
                }
            }
        }

        public Context Context { get; }

        public Window Window { get; }

        public bool IsShowing { get; private set; }

        public bool Cancelable { get; private set; } = true;

        public bool CanceledOnTouchOutside { get; private set; } = true;

        public string Title { get; private set; }

        public LayoutInflater LayoutInflater => LayoutInflater.From(Context);

        public event EventHandler CancelEvent;

        public event EventHandler DismissEvent;

        public event EventHandler ShowEvent;

        public void SetCancelable(bool flag) => Cancelable = flag;

        public void SetCanceledOnTouchOutside(bool cancel) => CanceledOnTouchOutside = cancel;

        public virtual void SetTitle(string title) => Title = title;

        public virtual void SetTitle(int titleId) => SetTitle(Context.Resources.GetString(titleId));

        public virtual void SetContentView(int layoutResId) => Window.SetContentView(layoutResId);

        public virtual void SetContentView(View view) => Window.SetContentView(view);

        public View FindViewById(int id) => Window.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => View.CastView<T>(FindViewById(id));

        public View CurrentFocus => Window.CurrentFocus;

        public void SetOnCancelListener(IDialogInterfaceOnCancelListener listener) => cancelListener = listener;

        public void SetOnDismissListener(IDialogInterfaceOnDismissListener listener) => dismissListener = listener;

        public void Create()
        {
            if (!created)
            {
                created = true;
                OnCreate(null);
            }
        }

        public virtual void Show()
        {
            if (IsShowing)
            {
                return;
            }
            Create();
            OnStart();
            IsShowing = true;
            lock (showing)
            {
                showing.Add(this);
            }
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Hide()
        {
            // Hide clears IsShowing, so a later Dismiss returns early here, skipping OnStop and
            // both dismiss callbacks. Android still dismisses a dialog that was only hidden.
            IsShowing = false;
            lock (showing)
            {
                showing.Remove(this);
            }
        }

        public virtual void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            Hide();
            OnStop();
            // The dismiss listener and event run synchronously inside Dismiss here, whereas
            // Android posts the dismiss callback to the main thread's message queue and runs it
            // later.
            dismissListener?.OnDismiss(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public virtual void Cancel()
        {
            // The cancel callbacks fire on every call here, even if the dialog is not showing.
            // Android posts the cancel callback to the message queue and sends it only once per
            // Show.
            cancelListener?.OnCancel(this);
            CancelEvent?.Invoke(this, EventArgs.Empty);
            Dismiss();
        }

        // The back key: a cancelable dialog is cancelled.
        public virtual void OnBackPressed()
        {
            if (Cancelable)
            {
                Cancel();
            }
        }

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }
    }

    // Android's alert dialog: title, message, an optional view, list items and up to three buttons.
    public partial class AlertDialog : Dialog
    {
        private readonly Dictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>> buttonSpecs = new Dictionary<int, Tuple<string, EventHandler<DialogClickEventArgs>>>();
        private readonly Dictionary<int, Button> buttons = new Dictionary<int, Button>();

        protected internal AlertDialog(Context context) : this(context, 0)
        {
        }

        protected internal AlertDialog(Context context, int themeResId) : base(context, themeResId)
        {
        }

        public string Message { get; private set; }

        public View View { get; private set; }

        public int IconId { get; private set; }

        // Stand-in only: the list items and, for multi-choice lists, their checked state.
        public string[] Items { get; internal set; }

        public bool[] CheckedItems { get; internal set; }

        public int CheckedItem { get; internal set; } = -1;

        internal EventHandler<DialogClickEventArgs> ItemsHandler { get; set; }

        internal EventHandler<DialogMultiChoiceClickEventArgs> MultiChoiceHandler { get; set; }

        internal bool SingleChoice { get; set; }

        public void SetMessage(string message) => Message = message;

        public void SetView(View view) => View = view;

        public void SetIcon(int resId) => IconId = resId;

        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            buttonSpecs[whichButton] = Tuple.Create(text, handler);
        }

        public Button GetButton(int whichButton) => buttons.TryGetValue(whichButton, out var button) ? button : null;

        // Stand-in only: the user taps list item `which` (single choice marks it, multi choice toggles it, plain items dismiss).
        public void ClickItem(int which)
        {
            if (CheckedItems != null)
            {
                CheckedItems[which] = !CheckedItems[which];
                MultiChoiceHandler?.Invoke(this, new DialogMultiChoiceClickEventArgs(which, CheckedItems[which]));
                return;
            }
            if (SingleChoice)
            {
                CheckedItem = which;
                ItemsHandler?.Invoke(this, new DialogClickEventArgs(which));
                return;
            }
            ItemsHandler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // List items from the Builder are never added to this layout, unlike Android, which
            // shows them in a list view. In this stub, ClickItem stands in for a tap on an item.
            var root = new LinearLayout(Context) { Orientation = Android.Widget.Orientation.Vertical };
            if (Title != null)
            {
                root.AddView(new TextView(Context) { Text = Title });
            }
            if (Message != null)
            {
                root.AddView(new TextView(Context) { Id = Android.Resource.Id.Message, Text = Message });
            }
            if (View != null)
            {
                if (View.Parent is ViewGroup parent)
                {
                    parent.RemoveView(View);
                }
                var custom = new FrameLayout(Context) { Id = Android.Resource.Id.Custom };
                custom.AddView(View);
                root.AddView(custom);
            }
            foreach (var which in new[] { (int)DialogButtonType.Positive, (int)DialogButtonType.Negative, (int)DialogButtonType.Neutral })
            {
                var button = new Button(Context) { Id = ButtonId(which) };
                buttons[which] = button;
                if (buttonSpecs.TryGetValue(which, out var spec))
                {
                    button.Text = spec.Item1;
                    var handler = spec.Item2;
                    button.Click += (sender, args) =>
                    {
                        handler?.Invoke(this, new DialogClickEventArgs(which));
                        Dismiss();
                    };
                }
                else
                {
                    button.Visibility = ViewStates.Gone;
                }
                root.AddView(button);
            }
            SetContentView(root);
        }

        private static int ButtonId(int which) => which == (int)DialogButtonType.Positive ? Android.Resource.Id.Button1
            : which == (int)DialogButtonType.Negative ? Android.Resource.Id.Button2 : Android.Resource.Id.Button3;

        public partial class Builder : Java.Lang.Object
        {
            private readonly List<Action<AlertDialog>> steps = new List<Action<AlertDialog>>();
            private bool cancelable = true;
            private IDialogInterfaceOnCancelListener cancelListener;
            private IDialogInterfaceOnDismissListener dismissListener;

            public Builder(Context context) : this(context, 0)
            {
            }

            public Builder(Context context, int themeResId)
            {
                Context = context;
                ThemeResId = themeResId;
            }

            public Context Context { get; }

            internal int ThemeResId { get; }

            public Builder SetTitle(string title) => Step(d => d.SetTitle(title));

            public Builder SetTitle(int titleId) => Step(d => d.SetTitle(titleId));

            public Builder SetMessage(string message) => Step(d => d.SetMessage(message));

            public Builder SetMessage(int messageId) => Step(d => d.SetMessage(Context.Resources.GetString(messageId)));

            public Builder SetIcon(int iconId) => Step(d => d.SetIcon(iconId));

            public Builder SetView(View view) => Step(d => d.SetView(view));

            public Builder SetView(int layoutResId) => Step(d => d.SetView(LayoutInflater.From(Context).Inflate(layoutResId, null)));

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetButton((int)DialogButtonType.Positive, text, handler));

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetButton((int)DialogButtonType.Negative, text, handler));

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Step(d => d.SetButton((int)DialogButtonType.Neutral, text, handler));

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) => Step(d =>
            {
                d.Items = items;
                d.ItemsHandler = handler;
            });

            public Builder SetSingleChoiceItems(string[] items, int checkedItem, EventHandler<DialogClickEventArgs> handler) => Step(d =>
            {
                d.Items = items;
                d.CheckedItem = checkedItem;
                d.SingleChoice = true;
                d.ItemsHandler = handler;
            });

            public Builder SetMultiChoiceItems(string[] items, bool[] checkedItems, EventHandler<DialogMultiChoiceClickEventArgs> handler) => Step(d =>
            {
                d.Items = items;
                // The array is cloned, so the caller's array is not updated as items are toggled.
                // Android writes the checked state back into the array that was passed in.
                d.CheckedItems = checkedItems != null ? (bool[])checkedItems.Clone() : new bool[items.Length];
                d.MultiChoiceHandler = handler;
            });

            public Builder SetCancelable(bool value)
            {
                cancelable = value;
                return this;
            }

            public Builder SetOnCancelListener(IDialogInterfaceOnCancelListener listener)
            {
                cancelListener = listener;
                return this;
            }

            public Builder SetOnDismissListener(IDialogInterfaceOnDismissListener listener)
            {
                dismissListener = listener;
                return this;
            }

            public AlertDialog Create()
            {
                var dialog = new AlertDialog(Context, ThemeResId);
                Apply(dialog);
                return dialog;
            }

            public AlertDialog Show()
            {
                var dialog = Create();
                dialog.Show();
                return dialog;
            }

            internal void Apply(AlertDialog dialog)
            {
                foreach (var step in steps)
                {
                    step(dialog);
                }
                dialog.SetCancelable(cancelable);
                dialog.SetOnCancelListener(cancelListener);
                dialog.SetOnDismissListener(dismissListener);
            }

            private Builder Step(Action<AlertDialog> step)
            {
                steps.Add(step);
                return this;
            }
        }
    }

    // The date is changed through DatePicker (UpdateDate); the positive button reports it to the listener.
    public partial class DatePickerDialog : AlertDialog
    {
        private readonly IOnDateSetListener listener;

        public DatePickerDialog(Context context, int themeResId, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth)
            : base(context, themeResId)
        {
            this.listener = listener;
            DatePicker = new DatePicker(Context);
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            SetView(DatePicker);
            // The button labels are fixed English text in this stub, whereas Android takes them
            // from its localized system strings.
            SetButton((int)DialogButtonType.Positive, "OK", (s, e) => this.listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
            SetButton((int)DialogButtonType.Negative, "Cancel", (s, e) => Cancel());
        }

        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int monthOfYear, int dayOfMonth)
            : this(context, 0, listener, year, monthOfYear, dayOfMonth)
        {
        }

        public DatePicker DatePicker { get; }

        public void UpdateDate(int year, int month, int dayOfMonth) => DatePicker.UpdateDate(year, month, dayOfMonth);

        public interface IOnDateSetListener : Android.Runtime.IJavaObject
        {
            void OnDateSet(DatePicker view, int year, int month, int dayOfMonth);
        }
    }
}
