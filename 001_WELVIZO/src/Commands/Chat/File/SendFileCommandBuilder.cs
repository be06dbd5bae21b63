/*
 * Lets the user pick a file, uploads it to the attachment API and then announces it in the chat as
 * an attachment message. The view model's ChatLoadAwaiter is the state shared with the chat: on
 * Android a fresh one is created before the picker opens, and the upload goes ahead only if it
 * completes with true. With ShouldNotifyAboutProgress off, progress is signalled by the start and
 * finish messenger messages published here.
 */
using WELVIZO.ViewModels.Chat;
using Newtonsoft.Json;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Refit;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using MvvmCross;
using WELVIZO.Extensions;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;
using WELVIZO.Messenging.Messages;
using WELVIZO.Services.Chat;
using WELVIZO.Services.PlatformSpecific;
using WELVIZO.Services.Rest;
using static WELVIZO.Services.ServicesLocation;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Model.WebSockets.Request;
using WELVIZO.Model.WebSockets.Response;

namespace WELVIZO.Commands.Chat.File
{
    public class SendFileCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly IFileUploadLoadableChat _chatViewModel;
        private readonly IChatMessageService _chatMessageService;
        private readonly IRestService _restService;

        public SendFileCommandBuilder(IFileUploadLoadableChat chatViewModel,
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
            // The awaiter is replaced on Android only, before the picker opens. Other platforms
            // keep the awaiter already on the view model.
            Mvx.IoCProvider.Resolve<IOnDevice>().InvokeOnAndroid(() =>
            {
                _chatViewModel.ChatLoadAwaiter = new TaskCompletionSource<bool>();
            });

            // A cancelled picker throws TaskCanceledException, and a null result also means
            // nothing was chosen. Both end the command silently.
            FileData fileData;
            try
            {
                fileData = await CrossFilePicker.Current.PickFile();
            }
            catch (TaskCanceledException)
            {
                return;
            }

            if (fileData == null) return;
            // Waits until the chat reports that it has loaded. A false result abandons the upload
            // without any message.
            if (!await _chatViewModel.ChatLoadAwaiter.Task) return;

            try
            {
                // This is published inside the try, so the finally block pairs it with the
                // finished message, including on the early return after a failed upload.
                Messenger.Publish(LongRunningAsyncOperationMvxMessage.BuildOperationStartedMessage(this));
                var fileName = fileData.FileName;
                var fileExtension = string.Empty;

                // The extension keeps its dot and runs to the end of the name. For
                // "report.final.pdf", LastIndexOf gives 12, so Substring(12, 4) yields ".pdf". A
                // name with no dot leaves the extension empty.
                var lastIndexOf = fileData.FileName.LastIndexOf(".");

                if (lastIndexOf != -1) fileExtension = fileData.FileName.Substring(lastIndexOf, fileData.FileName.Length - lastIndexOf);

                var mimeType = fileExtension.GetMimeType();

                var streamPart = new StreamPart(fileData.GetStream(), fileName, mimeType);

                var response = await _restService.Execute<IAttachmentApi, ApiResponseWithStatus<FileUploadResponse>>(api => api.UploadChatFile(fileName, streamPart));

                // A success status that carries no payload also counts as a failure. In both cases
                // the user sees the formatted error messages as an error toast.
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
                // This runs even when the upload or the chat send throws, so the finished message
                // always follows the started one.
                Messenger.Publish(LongRunningAsyncOperationMvxMessage.BuildOperationFinishedMessage(this));
#pragma warning restore 4014
            }
        }

    }
}
