/*
 * Gets the photo for a new attachment from the last-taken-photo provider, which the constructor
 * reads from AttachmentServices. GetPhotoStream passes that provider's response, success or
 * failure, straight to the base attachment logic.
 */
using System.IO;
using System.Threading.Tasks;
using WELVIZO.Model.Services;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Photos;

namespace WELVIZO.Commands.AddTicketVM
{
    class UseLastTakenPhotoCommandBuilder : AddAttachmentBaseCommandBuilder
    {
        private readonly ILastTakenPhotoProvider _lastTakenPhotoProvider;
        protected override Task<Response<Stream>> GetPhotoStream()
        {
            return _lastTakenPhotoProvider.GetLastTakenPhotoStream();
        }

        public UseLastTakenPhotoCommandBuilder(AttachmentServices attachmentServices) : base(attachmentServices)
        {
            _lastTakenPhotoProvider = attachmentServices.LastTakenPhotoProvider;
        }
    }
}
