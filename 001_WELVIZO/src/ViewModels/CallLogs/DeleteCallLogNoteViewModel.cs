/*
 * Note-entry screen for a call log whose send action is the command built by
 * DeleteCallLogCommandBuilder from this view model and RestService, with a new command on each
 * read.
 */
using WELVIZO.Commands.CallLogDetailsVM;
using WELVIZO.Model.Navigation;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base.Note;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.CallLogs
{
    public class DeleteCallLogNoteViewModel : AddNoteViewModel<IdNavigationData>
    {
        public DeleteCallLogNoteViewModel(IRestService restService) : base(restService)
        {
        }

        public override MvxCommand SendNoteCommand =>
            new DeleteCallLogCommandBuilder(this, RestService).BuildCommand();
    }
}
