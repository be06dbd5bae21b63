/*
 * Lets the user choose a picture from the library, uploads it under a generated name and then
 * announces it in the chat as an attachment message. The view model's ChatLoadAwaiter is shared
 * with the chat: on Android a fresh one is created before the chooser opens, and the upload goes
 * ahead only if it completes with true. Start and finish messenger messages bracket the upload,
 * and the base progress notice is switched off.
 */
using WELVIZO.ViewModels.Chat;
using Newtonsoft.Json;
using Refit;
using System;
using System.IO;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross;
using WELVIZO.Extensions;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.WebSockets.Request;
using WELVIZO.Model.WebSockets.Response;
using WELVIZO.Services.Chat;
using WELVIZO.Services.PlatformSpecific;
using WELVIZO.Services.Rest;
using MvvmCross.Plugin.PictureChooser;
using static WELVIZO.Services.ServicesLocation;
using WELVIZO.RestApi.Rest.RealInterfaces;

namespace WELVIZO.Commands.Chat.File
{
    public class SendPhotoCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly IFileUploadLoadableChat _chatViewModel;
        private readonly IChatMessageService _chatMessageService;
        private readonly IRestService _restService;

        public SendPhotoCommandBuilder(IFileUploadLoadableChat chatViewModel,
            IChatMessageService chatMessageService,
            IRestService restService)
        {
            _chatViewModel = chatViewModel;
            _chatMessageService = chatMessageService;
            _restService = restService;
        }

        protected override bool ShouldNotifyAboutProgress => false;

        protected override async Task ExecuteCommandAction()
        {
            // The awaiter is replaced on Android only, before the chooser opens. Other platforms
            // keep the awaiter already on the view model.
            Mvx.IoCProvider.Resolve<IOnDevice>().InvokeOnAndroid(() =>
            {
                _chatViewModel.ChatLoadAwaiter = new TaskCompletionSource<bool>();
            });

            Stream choosenPicture;
            try
            {
                // The arguments are the MvvmCross chooser's maximum pixel dimension and quality
                // percentage. Cancelling throws TaskCanceledException, and a null stream also
                // means nothing was chosen.
                choosenPicture =
                    await Mvx.IoCProvider.Resolve<IMvxPictureChooserTask>().ChoosePictureFromLibrary(1920, 100);
            }
            catch (TaskCanceledException)
            {
                return;
            }

            if (choosenPicture == null) return;
            // Waits until the chat reports that it has loaded. A false result drops the picture
            // without any message.
            if(!await _chatViewModel.ChatLoadAwaiter.Task) return;

            try
            {
                // This is published inside the try, so the finally block always pairs it with the
                // finished message.
                Messenger.Publish(LongRunningAsyncOperationMvxMessage.BuildOperationStartedMessage(this));

                // The "N" format gives 32 hex digits with no hyphens. The stream part is therefore
                // named with those 32 characters followed by ".png", whatever format the picture
                // actually has.
                var uniqueFileName = Guid.NewGuid().ToString("N");

                var fileExtension = ".png";

                var mimeType = fileExtension.GetMimeType();

                var streamPart = new StreamPart(choosenPicture, $"{uniqueFileName}{fileExtension}", mimeType);

                var response = await _restService.Execute<IAttachmentApi, ApiResponseWithStatus<FileUploadResponse>>(api => api.UploadChatFile(fileExtension, streamPart));

                // A success status with no payload also counts as a failure and shows the
                // formatted errors as an error toast.
                if (!response.IsSuccess || response.Results?.Payload == null)
                {
                    Messenger.Publish(new ToastMvxMessage(this, response.FormattedErrorMessages)
                    {
                        Style = ToastMvxMessage.ToastStyle.Error
                    });
                    return;
                }

                // The attachment sub type marks a message whose text carries the attachment id
                // returned by the upload.
                await _chatMessageService.SendMessageRequest(JsonConvert.SerializeObject(new ChatChannelMessageSendRequest
                {
                    MessageSubType = ChannelMessageTypeExtensions.AttachmentMessageSubType,
                    Message = $"[attachment: {response.Results.Payload.AttachmentId}]"
                }));
            }
            finally
            {
#pragma warning disable 4014
                // This runs even when the upload or the chat send throws.
                Messenger.Publish(LongRunningAsyncOperationMvxMessage.BuildOperationFinishedMessage(this));
#pragma warning restore 4014
            }
        }
    }
}
