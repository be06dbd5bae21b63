// Stand-in for the Android support design library (bottom sheets): a bottom sheet is a dialog with a state.
using System;
using Android.Content;
using Android.Support.V7.App;
using Android.Views;

namespace Android.Support.Design.Widget
{
    using View = Android.Views.View;

    public partial class BottomSheetDialog : AppCompatDialog
    {
        public BottomSheetDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// Empty body: unlike the support library, this constructor neither requests the no-title
        /// feature nor resolves a theme of 0.
        /// </summary>
        public BottomSheetDialog(Context context, int theme) : base(context, theme)
        {
        }
    }

    public partial class BottomSheetDialogFragment : AppCompatDialogFragment
    {
        public BottomSheetDialogFragment()
        {
        }

        protected BottomSheetDialogFragment(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public override Android.App.Dialog OnCreateDialog(Android.OS.Bundle savedInstanceState) => new BottomSheetDialog(Activity, Theme);
    }
}
