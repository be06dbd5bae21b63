/*
 * Base for note-adding screens: Prepare takes the target Id from the navigation data, Note holds
 * the text, and CanSendNote turns true once the text is non-empty; subclasses supply
 * SendNoteCommand.
 */
using WELVIZO.Model.Navigation;
using WELVIZO.Services.Rest;
using MvvmCross.Commands;
using MvvmCross.ViewModels;

namespace WELVIZO.ViewModels.Base.Note
{
    public abstract class AddNoteViewModel<TNavigationData>: BaseApplicationMvxViewModel<TNavigationData>
    where  TNavigationData : IdNavigationData
    {
        protected readonly IRestService RestService;

        protected AddNoteViewModel(IRestService restService)
        {
            RestService = restService;
        }

        public override void Prepare(TNavigationData parameter)
        {
            Id = parameter.Id;
            base.Prepare(parameter);
        }

        public string Id { get; private set; }

        public abstract MvxCommand SendNoteCommand { get; }

        private string _note;
        public string Note
        {
            get => _note;
            set
            {
                // SetProperty returns true only when the value actually changes, so CanSendNote is
                // re-raised only on real edits.
                if (SetProperty(ref _note, value))
                {
                    RaisePropertyChanged(() => CanSendNote);
                }
            }
        }

        /// <summary>
        /// Whitespace-only text counts as sendable; only null or "" block sending.
        /// </summary>
        public bool CanSendNote => !string.IsNullOrEmpty(Note);
        
    }
}
