/*
 * Note-entry screen for a call log whose send action is the command built by
 * ResolveCallLogNoteCommandBuilder from this view model and RestService, with a new command on
 * each read.
 */
using WELVIZO.Commands.CallLogDetailsVM;
using WELVIZO.Model.Navigation;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base.Note;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.CallLogs
{
    public class ResolveCallLogViewModel : AddNoteViewModel<IdNavigationData>
    {
        public ResolveCallLogViewModel(IRestService restService) : base(restService)
        {
        }

        public override MvxCommand SendNoteCommand =>
            new ResolveCallLogNoteCommandBuilder(this, RestService).BuildCommand();
    }
}
