// Stand-in for the Android support library v4 (DialogFragment): a fragment shown in its own Dialog.
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public partial class DialogFragment : Fragment, IDialogInterfaceOnCancelListener, IDialogInterfaceOnDismissListener
    {
        public const int StyleNormal = 0;
        public const int StyleNoTitle = 1;
        public const int StyleNoFrame = 2;
        public const int StyleNoInput = 3;

        private int theme;
        private bool dismissed;

        public DialogFragment()
        {
        }

        protected DialogFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public virtual int Theme => theme;

        public int Style { get; private set; }

        public Dialog Dialog { get; private set; }

        public bool ShowsDialog { get; set; } = true;

        public bool Cancelable { get; set; } = true;

        public void SetStyle(int style, int theme)
        {
            // The style is only stored. The support library also picks a default theme for the
            // no-frame and no-input styles when theme is 0, and applies the style to the dialog's
            // window.
            Style = style;
            this.theme = theme;
        }

        public virtual void Show(FragmentManager manager, string tag)
        {
            dismissed = false;
            manager.BeginTransaction().Add(this, tag).Commit();
        }

        public virtual int Show(FragmentTransaction transaction, string tag)
        {
            dismissed = false;
            transaction.Add(this, tag);
            return transaction.Commit();
        }

        /// <summary>
        /// Here Dismiss commits its removal allowing state loss, just like
        /// DismissAllowingStateLoss. The support library's Dismiss commits normally, which throws
        /// once the state has been saved.
        /// </summary>
        public virtual void Dismiss() => DismissInternal();

        public virtual void DismissAllowingStateLoss() => DismissInternal();

        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity, Theme);

        public virtual void OnCancel(IDialogInterface dialog)
        {
        }

        public virtual void OnDismiss(IDialogInterface dialog)
        {
            if (!dismissed)
            {
                DismissInternal();
            }
        }

        internal override LayoutInflater PerformGetLayoutInflater()
        {
            if (ShowsDialog && Dialog == null)
            {
                Dialog = OnCreateDialog(null);
                Dialog.SetCancelable(Cancelable);
            }
            return base.PerformGetLayoutInflater();
        }

        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            base.OnActivityCreated(savedInstanceState);
            if (!ShowsDialog || Dialog == null)
            {
                return;
            }
            if (View != null)
            {
                Dialog.SetContentView(View);
            }
            Dialog.SetOnCancelListener(this);
            Dialog.SetOnDismissListener(this);
        }

        public override void OnStart()
        {
            base.OnStart();
            Dialog?.Show();
        }

        public override void OnStop()
        {
            base.OnStop();
            Dialog?.Hide();
        }

        public override void OnDestroyView()
        {
            base.OnDestroyView();
            if (Dialog != null)
            {
                dismissed = true;
                Dialog.SetOnDismissListener(null);
                Dialog.Dismiss();
                Dialog = null;
            }
        }

        private void DismissInternal()
        {
            if (dismissed)
            {
                return;
            }
            dismissed = true;
            Dialog?.Dismiss();
            if (IsAdded)
            {
                FragmentManager.BeginTransaction().Remove(this).CommitAllowingStateLoss();
            }
        }
    }

    public partial class Fragment
    {
        internal virtual LayoutInflater PerformGetLayoutInflater() => LayoutInflater.From(Activity);
    }
}
