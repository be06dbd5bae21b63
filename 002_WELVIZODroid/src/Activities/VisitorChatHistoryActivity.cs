/*
 * Android screen showing one past chat of a visitor, bound to VisitorChatHistoryViewModel and
 * opened with ChatHistoryNavigationData. It adds only its layout to the base activity, and the
 * Register attribute gives it a fixed Java class name.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Runtime;
using Android.Views;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.Model.Navigation;
using WELVIZO.ViewModels.Chat;

namespace WELVIZO.Droid.Activities
{
    /// <summary>
    /// The messages of a past chat of a visitor.
    /// </summary>
    [Register("com.melnetra.welvizo.activities.VisitorChatHistoryActivity")]
    [Activity(
        WindowSoftInputMode = SoftInput.AdjustResize,
        Theme = "@style/mainActivityTheme",
        ScreenOrientation = ScreenOrientation.Portrait)]
    public class VisitorChatHistoryActivity : BaseApplicationMvxActivity<VisitorChatHistoryViewModel, ChatHistoryNavigationData>
    {
        public VisitorChatHistoryActivity()
        {
        }

        /// <summary>
        /// Constructor the Android runtime uses to wrap an existing Java-side instance.
        /// </summary>
        public VisitorChatHistoryActivity(IntPtr ptr, JniHandleOwnership ownership) : base(ptr, ownership)
        {
        }

        public override int LayoutId => Resource.Layout.activity_visitor_chat_history;
    }
}
