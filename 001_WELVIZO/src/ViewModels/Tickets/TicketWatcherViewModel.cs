using MvvmCross.Commands;
using WELVIZO.Commands.TicketDetailsVM;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;

namespace WELVIZO.ViewModels.Tickets
{
    /// <summary>
    /// The signed-in operator watches the ticket whose id it is given, or stops watching it.
    /// </summary>
    public class TicketWatcherViewModel : BaseApplicationMvxViewModel<string>
    {
        private readonly IRestService _restService;

        public TicketWatcherViewModel(IRestService restService)
        {
            _restService = restService;
        }

        public string TicketId => Parameter;

        public MvxCommand Watch => new EditTicketWatcherCommandBuilder(this, true, _restService).BuildCommand();

        public MvxCommand StopWatching => new EditTicketWatcherCommandBuilder(this, false, _restService).BuildCommand();
    }
}
