/*
 * Returns a read stream, wrapped in a Response, for the image with the latest capture time in
 * external storage. It first makes sure storage permission is granted, asking the user if needed.
 * It then queries MediaStore newest first and opens the file path from the first row. Each failure
 * path returns a Response with a localized error message instead of a stream.
 */
using WELVIZO.Services.Photos;
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Provider;
using WELVIZO.Model.Utilities;
using WELVIZO.Resources;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace WELVIZO.Droid.Services
{
    class DroidLastTakenPhotoProvider : ILastTakenPhotoProvider
    {
        public async Task<Response<Stream>> GetLastTakenPhotoStream()
        {
            try
            {
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

                // The user is prompted only when the current status isn't Granted, and the status
                // from that request replaces the old one.
                if (status != PermissionStatus.Granted)
                {
                    var permissionResults = await CrossPermissions.Current.RequestPermissionsAsync(new Permission[] { Permission.Storage });
                    status = permissionResults[Permission.Storage];
                }

                if (status == PermissionStatus.Granted)
                {
                    string[] projection = { MediaStore.Images.ImageColumns.Id, MediaStore.Images.ImageColumns.Data, MediaStore.Images.ImageColumns.BucketDisplayName, MediaStore.Images.ImageColumns.DateTaken, MediaStore.Images.ImageColumns.MimeType };

                    var cursor = Application.Context.ContentResolver.Query(MediaStore.Images.Media.ExternalContentUri, projection, null, null, MediaStore.Images.ImageColumns.DateTaken + " DESC");

                    if (cursor.MoveToFirst())
                    {
                        // Index 1 is the Data column in the projection above, which holds the
                        // image's file path.
                        var imagePath = cursor.GetString(1);

                        // A row whose file no longer exists on disk falls through to the no-photo
                        // error rather than throwing.
                        if (System.IO.File.Exists(imagePath))
                        {
                            return await Task.FromResult(new Response<Stream>(System.IO.File.OpenRead(imagePath)));
                        }
                    }

                    return await Task.FromResult(new Response<Stream>()
                        .AddErrorMessage(ServicesResponsesResources.LastTakenPhotoProvider_NoPhoto));
                }

                return await Task.FromResult(new Response<Stream>()
                        .AddErrorMessage(ServicesResponsesResources.LastTakenPhotoProvider_AccessDenied));
            }
            catch
            {
                // Any exception, whether from the permission plugin, the query or opening the
                // file, becomes the generic error response.
                return await Task.FromResult(new Response<Stream>()
                        .AddErrorMessage(ServicesResponsesResources.LastTakenPhotoProvider_UnspecifiedError));
            }
        }
    }
}
