/*
 * Submits a new call log from the add-call form. When the view model reports missing required
 * fields, it shows an error toast and stops; otherwise it defers to the base command action.
 * ExecuteRestCall first uploads each selected file attachment and writes the returned attachment
 * id and URL back onto its form item, then builds and sends the create request from the view
 * model, then fetches the created call's details where it can. A failed upload or create becomes a
 * failed CreateCallResponse. On success a dialog shows the server's message, and dismissing it
 * closes the view model and publishes the created call.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Extensions;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.AddForm;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.Services.Storage;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.ViewModels.CallLogs;
using WELVIZO.Messenging.Messages;
using WELVIZO.Resources;
using WELVIZO.RestApi.Rest.RealInterfaces;
using Refit;

namespace WELVIZO.Commands.AddCallLogVM
{
    public class SubmitCallCommandBuilder : RestCallCommandBuilder<CreateCallResponse>
    {
        private readonly AddNewCallLogViewModel _viewModel;
        private readonly IFileStreamService _fileStreamService;

        public SubmitCallCommandBuilder(AddNewCallLogViewModel viewModel, IFileStreamService fileStreamService, IRestService restService)
            : base(restService)
        {
            _viewModel = viewModel;
            _fileStreamService = fileStreamService;
        }

        protected override Task ExecuteCommandAction()
        {
            // Returning a completed task here means nothing is uploaded or sent while required
            // fields are missing; the toast is the only feedback.
            if (!_viewModel.CanSubmitData)
            {
                Services.ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, "You have to fill all required fields."){ Style = ToastMvxMessage.ToastStyle.Error});
                return Task.FromResult(true);
            }

            return base.ExecuteCommandAction();
        }

        protected override async Task<Model.Utilities.Response<CreateCallResponse>> ExecuteRestCall(IRestService restService)
        {
            // Flattens the items of every form field and keeps only FileUploadForm items that are
            // selected, so unselected file fields are never uploaded; ToList fixes the set before
            // the loop changes the items.
            var fileUploadedForms = _viewModel.FormFields.SelectMany(x => x.Items.Cast<object>())
                                                         .Where(x => x is FileUploadForm)
                                                         .Cast<FileUploadForm>()
                                                         .Where(x => x.IsSelected)
                                                         .ToList();

            foreach (var fileUploadForm in fileUploadedForms)
            {
                // Uploads run one after another, and the first failure ends the whole submit with
                // that failure converted to CreateCallResponse; files uploaded earlier in the loop
                // have already been sent.
                var attachmentResponse = await UploadAttachment(restService, fileUploadForm.UploadFileLocalUrl.AbsolutePath);

                if (!attachmentResponse.IsSuccess)
                {
                    return attachmentResponse.CloneFailedResponse<CreateCallResponse>();
                }

                // The server's attachment id and URL are stored on the form item before the create
                // request is built below.
                fileUploadForm.AttachmentId = attachmentResponse.Results.Payload.AttachmentId;
                fileUploadForm.FileUrl = attachmentResponse.Results.Payload.Url;
            }

            var createCallRequest = _viewModel.CreateCallRequest();

            var createResponse = await restService.Execute((ICallLogApi api) => api.CreateCallback(createCallRequest, default)).ConfigureAwait(false);
            if (!createResponse.IsSuccess)
            {
                return createResponse.CloneFailedResponse<CreateCallResponse>();
            }

            // The transport can succeed while the API envelope reports failure; that case becomes
            // an error carrying the server's message.
            if (createResponse.IsSuccess && !createResponse.Results.IsSuccess)
            {
                return new Model.Utilities.Response<CreateCallResponse>().AddErrorMessage(createResponse.Results.Message);
            }

            // Copies the envelope message into the payload so OnSuccess can show it in the dialog.
            createResponse.Results.Payload.Message = createResponse.Results.Message;

            var callId = createResponse.Results.Payload.CallId;

            // The details lookup is optional: a failed response or any exception leaves
            // CallLogDetails unset, and the create still counts as a success.
            try
            {
                var callLogDetailsResponse = await restService.Execute((ICallLogApi api) => api.Get(callId, default));

                if (callLogDetailsResponse.IsSuccess && callLogDetailsResponse.Results.IsSuccess)
                {
                    createResponse.Results.Payload.CallLogDetails = callLogDetailsResponse.Results.Payload;
                }
            }
            catch (Exception e)
            {

            }

            return new Model.Utilities.Response<CreateCallResponse>(createResponse.Results.Payload);
        }

        private async Task<Model.Utilities.Response<ApiResponseWithStatus<FileUploadResponse>>> UploadAttachment(IRestService restService, string attachmentPath)
        {
            // The file name is the text after the last '/', e.g. "/data/x/photo.jpg" gives
            // "photo.jpg"; Substring keeps the slash, so Replace strips it, and a path without '/'
            // is used whole.
            var fileName = attachmentPath;

            if (fileName.Contains("/"))
            {
                fileName = fileName.Substring(fileName.LastIndexOf("/")).Replace("/", "");
            }

            var fileExtension = string.Empty;
            // The extension keeps its dot and is taken from the full path, e.g. ".jpg"; with no
            // dot it stays empty before the MIME lookup.
            var timeStampIndex = attachmentPath.LastIndexOf(".");

            if (timeStampIndex != -1)
            {
                fileExtension = attachmentPath.Substring(timeStampIndex, attachmentPath.Length - timeStampIndex);
            }

            var mimetype = fileExtension.GetMimeType();

            // The stream is disposed when this method returns, which is after the upload call has
            // been awaited.
            using var fileStream = await _fileStreamService.OpenFileStream(attachmentPath).ConfigureAwait(false);
            var streamPart = new StreamPart(fileStream, fileName, mimetype);

            var response = await restService.Execute((IAttachmentApi api) => api.UploadCallbackFile(fileName, streamPart, default));

            return response;
        }

        protected override void OnSuccess(CreateCallResponse responseResponse)
        {
            // The message replaces the ###callid### placeholder and strips <br>, <b> and </b>,
            // e.g. "Call <b>###callid###</b> saved" with CallId "42" becomes "Call 42 saved".
            Services.ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
            {
                ActionOnDismiss = () =>
                {
                    // Closing and publishing happen only when the dialog is dismissed, with the
                    // publish sent after the close.
                    _viewModel.Close();
                    Services.ServicesLocation.Messenger.Publish(new ItemPublishedMvxMessage<CreateCallResponse>(responseResponse, this));
                },
                Title = "Success!",
                Message = responseResponse.Message.Replace("###callid###", responseResponse.CallId).Replace("<br>", "").Replace("<b>", "").Replace("</b>", ""),
            });
        }

        /// <summary>
        /// Returns the same localized text whatever the response holds.
        /// </summary>
        protected override string GetSuccessToastMessage(CreateCallResponse fromResponseResults)
        {
            return UserInterface.AddCall_CallAdded_Toast;
        }
    }
}
