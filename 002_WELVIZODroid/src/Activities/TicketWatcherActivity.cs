using Android.App;
using Android.Content.PM;
using Android.Views;
using WELVIZO.Droid.Activities.Base;
using WELVIZO.ViewModels.Tickets;

namespace WELVIZO.Droid.Activities
{
    /// <summary>
    /// The ticket's watcher screen: the signed-in operator watches the ticket or stops watching it.
    /// </summary>
    [Activity(Theme = "@style/mainActivityTheme", WindowSoftInputMode = SoftInput.AdjustResize, ScreenOrientation = ScreenOrientation.Portrait)]
    public class TicketWatcherActivity : BaseApplicationMvxActivity<TicketWatcherViewModel, string>
    {
        public override int LayoutId => Resource.Layout.activity_ticket_watcher;
    }
}
