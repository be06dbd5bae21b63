using WELVIZO.ViewModels.Base;

namespace WELVIZO.ViewModels.Tickets
{
    /// <summary>
    /// Has no state or behaviour of its own.
    /// </summary>
    public class TicketWatcherViewModel : BaseApplicationMvxViewModel<string>
    {
        public TicketWatcherViewModel()
        {
        }
    }
}
