/*
 * Creates a ticket from the add-ticket form. A failed form check shows an error toast and sends no
 * request. Otherwise each selected file attachment is uploaded in turn, and its returned
 * attachment id and URL are written back onto the form item before CreateTicketRequest is called.
 * The create call follows, then a best-effort fetch of the new ticket's details. On success a
 * dialog shows the server message, and dismissing it closes the view model and publishes the
 * created ticket.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http.Headers;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.RestApi.Model.Requests;
using WELVIZO.Commands.BaseCommands;
using WELVIZO.Extensions;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model;
using WELVIZO.Model.AddForm;
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.ServiceObjects;
using WELVIZO.Model.ServiceObjects.ResponseResults;
using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Model.Utilities;
using WELVIZO.RestApi.Model;
using WELVIZO.RestApi.Rest.RealInterfaces;
using WELVIZO.Services;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.RealInterfaces;
using WELVIZO.Services.Storage;
using WELVIZO.ViewModels.Tickets;
using MvvmCross;
using MvvmCross.Navigation;
using Refit;
using CreateTicketRequestResponse = WELVIZO.Model.Utilities.Response<WELVIZO.Model.ServiceObjects.ResponseResults.CreateTicketResponse>;

namespace WELVIZO.Commands.AddTicketVM
{
    public class SubmitTicketCommandBuilder : RestCallCommandBuilder<CreateTicketResponse>
    {
        private readonly AddNewTicketViewModel _viewModel;
        private readonly IFileStreamService _fileStreamService;

        public SubmitTicketCommandBuilder(AddNewTicketViewModel viewModel, IFileStreamService fileStreamService, IRestService restService) : base(restService)
        {
            _viewModel = viewModel;
            _fileStreamService = fileStreamService;
        }

        /// <summary>
        /// When CanSubmitData is false this returns a completed task without calling the base
        /// action, so no upload or REST call runs at all.
        /// </summary>
        protected override Task ExecuteCommandAction()
        {
            if (!_viewModel.CanSubmitData)
            {
                ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, "You have to fill all required fields.")
                {
                    Style = ToastMvxMessage.ToastStyle.Error,
                });
                return Task.FromResult(true);
            }

            return base.ExecuteCommandAction();
        }

        protected override async Task<CreateTicketRequestResponse> ExecuteRestCall(IRestService restService)
        {
            // Flattens the items of every form field and keeps only FileUploadForm entries the
            // user has selected; other item types are dropped by OfType.
            var attachments = _viewModel.FormFields.SelectMany(x => x.Items.Cast<object>()).OfType<FileUploadForm>().Where(x => x.IsSelected).ToList();
            // Uploads run one after another; the first failure ends the loop and returns that
            // failure converted to the create-ticket response type, and attachments uploaded
            // earlier in the loop are not undone.
            foreach (var attachment in attachments)
            {
                var uploadAttachmentResponse = await UploadAttachment(restService, attachment.UploadFileLocalUrl.AbsolutePath);
                if (!uploadAttachmentResponse.IsSuccess)
                {
                    return uploadAttachmentResponse.CloneFailedResponse<CreateTicketResponse>();
                }

                attachment.AttachmentId = uploadAttachmentResponse.Results.Payload.AttachmentId;
                attachment.FileUrl = uploadAttachmentResponse.Results.Payload.Url;
            }

            var createTicketRequest = this._viewModel.CreateTicketRequest();
            
            var createTicketResponse = await restService.Execute<ITicketApi, ApiResponseWithStatus<CreateTicketResponse>>(api => api.CreateTicket(createTicketRequest, default(CancellationToken))).ConfigureAwait(false);

            // Failure is checked at two levels: the call itself failing, and the call succeeding
            // while the API body reports IsSuccess false, whose Message becomes the error.
            if(!createTicketResponse.IsSuccess)
            {
                return createTicketResponse.CloneFailedResponse<CreateTicketResponse>();
            }
            else if(createTicketResponse.IsSuccess && !createTicketResponse.Results.IsSuccess)
            {
                return new Response<CreateTicketResponse>().AddErrorMessage(createTicketResponse.Results.Message);
            }
            
            // Copies the top-level API message into the payload so OnSuccess can show it in the
            // dialog.
            createTicketResponse.Results.Payload.Message = createTicketResponse.Results.Message;

            var ticketId = createTicketResponse.Results.Payload.TicketId;

            // Fetching details is optional: an exception or an unsuccessful response leaves
            // TicketDetails unset, and the ticket is still reported as created.
            try
            {
                var ticketDetailsResponse =
                    await restService.Execute<ITicketApi, ApiResponseWithStatus<TicketDetails>>(api =>
                        api.GetTicket(ticketId, default(CancellationToken)));

                if (ticketDetailsResponse.IsSuccess && ticketDetailsResponse.Results.IsSuccess)
                {
                    createTicketResponse.Results.Payload.TicketDetails = ticketDetailsResponse.Results.Payload;
                }
            }
            catch
            {
                // ignored
            }

            return new Response<CreateTicketResponse>(createTicketResponse.Results.Payload);
        }

        /// <summary>
        /// Builds the upload file name and MIME type from the local path, streams the file to the
        /// attachment API and returns the raw upload response.
        /// </summary>
        private async Task<Response<ApiResponseWithStatus<FileUploadResponse>>> UploadAttachment(IRestService restService, string attachmentPath)
        {
            var fileName = attachmentPath;
            if (fileName.Contains("/"))
            {
                // Keeps only the text after the last slash, e.g. "/data/files/img.jpg" gives
                // "/img.jpg" from Substring and then "img.jpg" after the slash is removed.
                fileName = fileName.Substring(fileName.LastIndexOf("/")).Replace("/", "");
            }

            var fileExt = string.Empty;
            // The extension keeps its dot, e.g. ".jpg", and stays empty when the path has no dot,
            // which is then passed to GetMimeType.
            var lastPointIndex = attachmentPath.LastIndexOf(".");
            if (lastPointIndex != -1)
            {
                fileExt = attachmentPath.Substring(lastPointIndex, attachmentPath.Length - lastPointIndex);
            }

            var mimeType = fileExt.GetMimeType();
            // The stream is opened before the try block, and the finally block disposes it once
            // the upload call has completed or thrown.
            var fileStream = await _fileStreamService.OpenFileStream(attachmentPath).ConfigureAwait(false);

            try
            {


                StreamPart streamPart = new StreamPart(fileStream, fileName, mimeType);
                var uploadResponse = await restService.Execute<IAttachmentApi, ApiResponseWithStatus<FileUploadResponse>>
                    (api => api.UploadTicketFile(fileName, streamPart, default(CancellationToken)));
                return uploadResponse;
            }
            finally
            {
                fileStream?.Dispose();
            }
        }
        protected override void OnSuccess(CreateTicketResponse responseResponse)
        {
            // The dialog text replaces the ###ticketid### placeholder with the ticket id and
            // strips <br>, <b> and </b>; for example "Ticket ###ticketid### <b>created</b>" with
            // id "42" becomes "Ticket 42 created".
            ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
            {
                ActionOnDismiss = () =>
                {
                    // The view model closes first, and the created ticket is then published to
                    // listeners, only after the user dismisses the dialog.
                    _viewModel.Close();
                    ServicesLocation.Messenger.Publish(new ItemPublishedMvxMessage<CreateTicketResponse>(responseResponse, this));
                },
                Title = "Success!",
                Message = responseResponse.Message
                    .Replace("###ticketid###",responseResponse.TicketId)
                    .Replace("<br>","")
                    .Replace("<b>","")
                    .Replace("</b>","")
            });
        }

        /// <summary>
        /// The toast text is a fixed resource string; the response passed in is not used.
        /// </summary>
        protected override string GetSuccessToastMessage(CreateTicketResponse fromResponseResults)
        {
            return Resources.UserInterface.AddTicket_TicketAdded_Toast;
        }
    }
}
