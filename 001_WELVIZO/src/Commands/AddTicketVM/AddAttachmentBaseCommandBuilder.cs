/*
 * Gets a photo stream from a source chosen by the subclass, writes it to temporary storage as a
 * png file and stores the resulting file path on the FileUploadForm. ExecuteCommandAction runs the
 * steps in order: it flags the form as in progress, calls the abstract GetPhotoStream, then calls
 * SavePhotoStreamToTemporaryPath. It clears the flag in a finally block, so the flag resets after
 * early returns and exceptions too. Subclasses only decide where the stream comes from.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Humanizer;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.AddForm;
using WELVIZO.Model.Services;
using WELVIZO.Model.Utilities;
using WELVIZO.Resources;
using WELVIZO.Services;
using WELVIZO.Services.Storage;

namespace WELVIZO.Commands.AddTicketVM
{
    internal abstract class AddAttachmentBaseCommandBuilder : AsyncGuardedCommandBuilder<FileUploadForm>
    {
        /// <summary>
        /// Taken from AttachmentServices in the constructor and used by every save.
        /// </summary>
        private readonly ITemporaryFileStorage _temporaryFileStorage;

        public AddAttachmentBaseCommandBuilder(AttachmentServices attachmentServices)
        {
            _temporaryFileStorage = attachmentServices.TemporaryFileStorage;
        }

        protected override async Task ExecuteCommandAction(FileUploadForm fileUploadForm)
        {
            try
            {
                fileUploadForm.IsInProgress = true;
                var photoStream = await GetPhotoStream();
                if (!photoStream.IsSuccess)
                {
                    // Only these four known messages raise a failure dialog; any other failure
                    // ends the command with no feedback to the user.
                    if (photoStream.ErrorMessages.Any(x =>
                        x == ServicesResponsesResources.LastTakenPhotoProvider_NoPhoto 
                        || x == ServicesResponsesResources.LastTakenPhotoProvider_AccessDenied 
                        || x == ServicesResponsesResources.LastTakenPhotoProvider_UnspecifiedError 
                        || x == ServicesResponsesResources.Camera_AccessDenied))
                    {
                        // The dialog is queued through EnqueueAfterCommandExecuted instead of
                        // being published immediately.
                        EnqueueAfterCommandExecuted(() => ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                        {
                            Title = UserInterface.Response_Failed,
                            Message = photoStream.FormattedErrorMessages
                        }));
                    }

                    return;
                }
                var uploadResponse = await SavePhotoStreamToTemporaryPath(photoStream.Results);
                if (!uploadResponse.IsSuccess)
                {
                    // A failed write leaves UploadFileLocalUrl unchanged.
                    return;
                }
                fileUploadForm.UploadFileLocalUrl = uploadResponse.Results;
            }
            finally
            {
                fileUploadForm.IsInProgress = false;
            }
        }

        protected abstract Task<Response<Stream>> GetPhotoStream();

        private async Task<Response<Uri>> SavePhotoStreamToTemporaryPath(Stream photoStream)
        {
            // The extension is fixed to png whatever format the source stream has.
            var writeResponse = await _temporaryFileStorage.WriteToTemporaryStorage(photoStream, "png");
            if (!writeResponse.IsSuccess)
            {
                // Carries the failure over as a Response<Uri>, so the caller checks only one
                // response type.
                return writeResponse.CloneFailedResponse<Uri>();
            }
            return new Response<Uri>(writeResponse.Results.FullFilePath);
        }
    }
}
