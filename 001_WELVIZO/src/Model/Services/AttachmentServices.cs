/*
 * Bundles four attachment-related services (temporary file storage, the last-taken-photo provider,
 * the file picker and the file stream service) so that consumers can take one dependency instead
 * of four. The constructor stores each reference as given, without null checks, and the properties
 * expose them read-only.
 */
using WELVIZO.Services.Photos;
using WELVIZO.Services.Storage;

namespace WELVIZO.Model.Services
{
    public class AttachmentServices
    {
        public AttachmentServices(ITemporaryFileStorage temporaryFileStorage, 
                                  ILastTakenPhotoProvider lastTakenPhotoProvider, 
                                  IFilePicker filePicker, 
                                  IFileStreamService fileStreamService)
        {
            TemporaryFileStorage = temporaryFileStorage;
            LastTakenPhotoProvider = lastTakenPhotoProvider;
            FilePicker = filePicker;
            FileStreamService = fileStreamService;
        }

        public ITemporaryFileStorage TemporaryFileStorage { get; }
        public ILastTakenPhotoProvider LastTakenPhotoProvider { get; }
        public IFilePicker FilePicker { get; }
        public IFileStreamService FileStreamService { get; }
    }
}
