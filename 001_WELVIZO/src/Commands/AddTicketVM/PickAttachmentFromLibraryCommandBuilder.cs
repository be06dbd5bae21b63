/*
 * Supplies the photo stream for the attachment flow by letting the user pick an image from the
 * device library.
 */
using System.IO;
using System.Threading.Tasks;
using WELVIZO.Model.Services;
using WELVIZO.Model.Utilities;
using MvvmCross;
using MvvmCross.Plugin.PictureChooser;

namespace WELVIZO.Commands.AddTicketVM
{
    internal class PickAttachmentFromLibraryCommandBuilder : AddAttachmentBaseCommandBuilder
    {
        public PickAttachmentFromLibraryCommandBuilder(AttachmentServices attachmentServices)
            : base(attachmentServices)
        {
        }

        protected override async Task<Response<Stream>> GetPhotoStream()
        {
            // Uses the MvvmCross picture chooser with a maximum dimension of 2000 pixels and 100
            // percent quality. A null result is reported as a failure carrying the no_photo
            // message.
            var photoStream = await Mvx.Resolve<IMvxPictureChooserTask>().ChoosePictureFromLibraryAsync(2000, 100);
            if (photoStream == null)
            {
                return new Response<Stream>().AddErrorMessage("no_photo");
            }
            return new Response<Stream>(photoStream);
        }
    }
}
