/*
 * Writes streams to files in the app's cache directory and reads them back, wrapping results in
 * Response. A write returns the bare name without the extension, while the path includes it, so a
 * later open must pass the full name with the extension.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.Content;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Storage;

namespace WELVIZO.Droid.Services.Storage
{
    internal class DroidTemporaryFileStorage : ITemporaryFileStorage
    {
        private readonly Context _context;

        public DroidTemporaryFileStorage(Context context)
        {
            _context = context;
        }

        public async Task<Response<TemporaryFilePath>> WriteToTemporaryStorage(Stream streamWhichShouldBeWrittenToTempStorage, string fileExtension, string desiredFileName = null)
        {
            // With no desired name, a new GUID in d format (hex groups joined by hyphens) keeps
            // the file names unique.
            var fileName = desiredFileName ?? Guid.NewGuid().ToString("d");

            var tempFileCachedFolderUri = GetCacheFolderUri(fileName + "." + fileExtension);

            // File.Create overwrites any file of the same name; the stream is closed before the
            // result is built.
            using (var tempFileStream = File.Create(tempFileCachedFolderUri.AbsolutePath))
            {
                await streamWhichShouldBeWrittenToTempStorage.CopyToAsync(tempFileStream).ConfigureAwait(false);
            }

            return new Response<TemporaryFilePath>(new TemporaryFilePath
            {
                FileName = fileName,
                FullFilePath = tempFileCachedFolderUri
            });
        }

        public Task<Response<Stream>> OpenFileFromTemporaryStorage(string fileName)
        {
            var tempFileCachedFolderUri = GetCacheFolderUri(fileName);

            // A missing file gives an error response, not an exception; an existing file is opened
            // for reading, and the caller owns the stream.
            return !File.Exists(tempFileCachedFolderUri.AbsolutePath)
                ? Task.FromResult(new Response<Stream>().AddErrorMessage("Requested temporary file does not exist."))
                : Task.FromResult(new Response<Stream>(File.OpenRead(tempFileCachedFolderUri.AbsolutePath)));
        }

        private Uri GetCacheFolderUri(string fileName)
        {
            var rootFolderPath = _context.CacheDir.Path;
            return new Uri(Path.Combine(rootFolderPath, fileName));
        }
    }
}
