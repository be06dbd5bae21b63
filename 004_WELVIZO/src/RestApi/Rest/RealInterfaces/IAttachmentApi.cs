/*
 * Refit interface for multipart uploads of a single file to the chat, ticket or call-back
 * attachment endpoints. Each call sends the stream as a part named "file" beside a "name" part. It
 * returns a status-wrapped FileUploadResponse and takes an optional cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Model;
using WELVIZO.Model.ApiResponses;
using Refit;

namespace WELVIZO.RestApi.Rest.RealInterfaces
{
    public interface IAttachmentApi
    {
        [Multipart]
        [Post("/api/attachment/chat")]
        Task<ApiResponseWithStatus<FileUploadResponse>> UploadChatFile(string name, [AliasAs("file")] StreamPart fileStream, CancellationToken cancellationToken = default);

        [Multipart]
        [Post("/api/attachment/ticket")]
        Task<ApiResponseWithStatus<FileUploadResponse>> UploadTicketFile(string name, [AliasAs("file")] StreamPart fileStream, CancellationToken cancellationToken = default);

        [Multipart]
        [Post("/api/attachment/callback")]
        Task<ApiResponseWithStatus<FileUploadResponse>> UploadCallbackFile(string name, [AliasAs("file")] StreamPart fileStream, CancellationToken cancellationToken = default);
    }
}
