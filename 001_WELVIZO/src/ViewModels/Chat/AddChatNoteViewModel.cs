using WELVIZO.Commands.Chat;
using WELVIZO.Model.Navigation;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base.Note;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Chat
{
    /// <summary>
    /// A note about the chat's visitor; Id is the visitor's id.
    /// </summary>
    public class AddChatNoteViewModel : AddNoteViewModel<IdNavigationData>
    {
        public AddChatNoteViewModel(IRestService restService) : base(restService)
        {
        }

        public override MvxCommand SendNoteCommand => new SendChatChatNoteCommandBuilder(this, RestService).BuildCommand();
    }
}
