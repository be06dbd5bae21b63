/*
 * Gets the photo for a new attachment by taking a camera picture, asking for camera permission on
 * platforms other than UWP. Every outcome is returned as a Response: the photo stream, a denial
 * message, or a short error key.
 */
using System.IO;
using System.Threading.Tasks;
using WELVIZO.Model.Services;
using WELVIZO.Model.Utilities;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using WELVIZO.PlatformSpecific;
using WELVIZO.Resources;
using MvvmCross;
using MvvmCross.Plugin.PictureChooser;
using ServicesResponsesResources = WELVIZO.Resources.ServicesResponsesResources;

namespace WELVIZO.Commands.AddTicketVM
{
    class TakePhotoAttachmentCommandBuilder : AddAttachmentBaseCommandBuilder
    {
        private readonly IAppInfo _appInfo;
        public TakePhotoAttachmentCommandBuilder(AttachmentServices attachmentServices, IAppInfo appInfo) : base(attachmentServices)
        {
            _appInfo = appInfo;
        }

        protected override async Task<Response<Stream>> GetPhotoStream()
        {
            try
            {
                // Starts as Granted so that on UWP no permission check or request happens.
                var permissionStatus = PermissionStatus.Granted;

                if (_appInfo.OperatingSystem != PlatformSpecific.OperatingSystem.UWP)
                {
                    permissionStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);

                    if (permissionStatus != PermissionStatus.Granted)
                    {
                        var results =
                            await CrossPermissions.Current.RequestPermissionsAsync(Permission.Camera);
                        // Only asked when the initial check was not Granted; the new status is
                        // read from the result dictionary for the camera entry.
                        permissionStatus = results[Permission.Camera];
                    }
                }

                if (permissionStatus == PermissionStatus.Granted)
                {

                    // MvvmCross picture chooser call with a maximum pixel dimension of 2000 and
                    // quality 100.
                    var photoStream = await Mvx.Resolve<IMvxPictureChooserTask>().TakePictureAsync(2000, 100);

                    // A null stream means no picture was returned and maps to the "no_photo" error
                    // key.
                    if (photoStream == null)
                    {
                        return new Response<Stream>().AddErrorMessage("no_photo");
                    }

                    return new Response<Stream>(photoStream);
                }

                return new Response<Stream>().AddErrorMessage(ServicesResponsesResources.Camera_AccessDenied);

            }
            catch
            {
                // Any exception from the permission or camera calls becomes an "error_occured"
                // error response instead of being thrown to the caller.
                return new Response<Stream>().AddErrorMessage("error_occured");
            }
        }
    }
}
