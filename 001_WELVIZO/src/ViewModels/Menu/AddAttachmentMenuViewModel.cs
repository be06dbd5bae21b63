/*
 * Offers three attachment choices for one file-upload field of a new-ticket form: take a photo,
 * pick from the library, or use the last photo. Prepare stores the field's CrmId from the
 * navigation parameter. Each command then searches the ticket view model's form fields for the
 * first FileUploadForm with that CrmId. It passes that form to the matching command on
 * AddNewTicketViewModel.
 */
using System.Collections.Generic;
using System.Linq;
using WELVIZO.Commands;
using WELVIZO.Model.AddForm;
using WELVIZO.Resources;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Tickets;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Menu
{
    public class AddAttachmentMenuViewModel : BaseMenuViewModel
    {
        private readonly AddNewTicketViewModel _addTicketViewModel;

        public AddAttachmentMenuViewModel(AddNewTicketViewModel addTicketViewModel)
        {
            _addTicketViewModel = addTicketViewModel;
        }

        public override void Prepare(string parameter)
        {
            base.Prepare(parameter);
            // FileUploadCrmId is set during Prepare, so the commands can use it when they run
            // later.
            FileUploadCrmId = parameter;
        }

        public string FileUploadCrmId { get; set; }

        /// <summary>
        /// Items are yielded lazily in the order new photo, library, last photo, which is the order
        /// the menu shows.
        /// </summary>
        public override IEnumerable<MenuItemViewModel> GetMenuItems()
        {
            yield return new MenuItemViewModel(UserInterface.AttachmentMenu_TakeNewPhoto, TakeNewPhoto);
            yield return new MenuItemViewModel(UserInterface.AttachmentMenu_ChooseFromLibrary, ChooseFromLibrary);
            yield return
                new MenuItemViewModel(UserInterface.AttachmentMenu_UseLastPhotoTaken, UseLastPhotoTaken);
        }

        public MvxCommand ChooseFromLibrary =>
            new MvxExceptionGuardedCommand(() =>
            {
                // Flattens every field's Items, keeps only FileUploadForm entries and takes the
                // first whose CrmId matches. If none match, null is passed on to the ticket
                // command.
                var form = _addTicketViewModel.FormFields.SelectMany(x => x.Items.Cast<object>().Where(y => y is FileUploadForm))
                                              .Cast<FileUploadForm>().FirstOrDefault(x => x.CrmId == FileUploadCrmId);
                _addTicketViewModel.ChooseFromLibrary.Execute(form);
            });

        public MvxCommand UseLastPhotoTaken =>
            new MvxExceptionGuardedCommand(() =>
            {
                // This is the same lookup as in ChooseFromLibrary and TakeNewPhoto, so a change to
                // how the field is found must be made in all three.
                var form = _addTicketViewModel.FormFields.SelectMany(x => x.Items.Cast<object>().Where(y => y is FileUploadForm))
                                              .Cast<FileUploadForm>().FirstOrDefault(x => x.CrmId == FileUploadCrmId);
                _addTicketViewModel.UseLastPhotoTaken.Execute(form);
            });

        public MvxCommand TakeNewPhoto =>
            new MvxExceptionGuardedCommand(() =>
            {
                var form = _addTicketViewModel.FormFields.SelectMany(x => x.Items.Cast<object>().Where(y => y is FileUploadForm))
                                              .Cast<FileUploadForm>().FirstOrDefault(x => x.CrmId == FileUploadCrmId);
                _addTicketViewModel.TakeNewPhoto.Execute(form);
            });
    }
}
