/*
 * Ticket note screen that reuses the shared note view model and only supplies a send command built
 * from this view model and its REST service.
 */
using WELVIZO.Commands;
using WELVIZO.Commands.TicketDetailsVM;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base.Note;
using MvvmCross.Commands;
using WELVIZO.Model.Navigation;

namespace WELVIZO.ViewModels.Tickets
{
    public class AddTicketNoteViewModel : AddNoteViewModel<IdNavigationData>
    {
        public AddTicketNoteViewModel(IRestService restService) : base(restService)
        {
        }

        public override MvxCommand SendNoteCommand
        {
            get => new AddTicketNoteCommandBuilder(this, RestService)
                .BuildCommand();
        }
    }
}
