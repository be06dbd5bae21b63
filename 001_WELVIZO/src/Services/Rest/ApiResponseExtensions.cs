/*
 * Both overloads pass a failed transport response on as a failure of the new result type. A
 * successful transport response is then checked for a missing envelope or a not-ok status. Either
 * becomes an error carrying the server's message, or an empty message when there is no envelope.
 * On success the generic overload unwraps the payload, while the plain overload returns the
 * response unchanged.
 */
using WELVIZO.Model.ApiResponses;
using WELVIZO.Model.Utilities;

namespace WELVIZO.Services.Rest
{
    /// <summary>
    /// Turns a transport-level response into an application-level one: an envelope whose status
    /// is not "ok" becomes a failure carrying the server's message.
    /// </summary>
    public static class ApiResponseExtensions
    {
        public static Response<ApiResponseWithStatus> BuildApplicationResponse(this Response<ApiResponseWithStatus> response)
        {
            if (!response.IsSuccess)
            {
                return response.CloneFailedResponse<ApiResponseWithStatus>();
            }

            // Unlike the generic overload, this failure keeps the envelope as Results alongside
            // the error message.
            return response.Results == null || !response.Results.IsSuccess
                ? new Response<ApiResponseWithStatus>(response.Results).AddErrorMessage(response.Results?.Message ?? string.Empty)
                : response;
        }

        public static Response<T> BuildApplicationResponse<T>(this Response<ApiResponseWithStatus<T>> response)
        {
            if (!response.IsSuccess)
            {
                return response.CloneFailedResponse<T>();
            }

            return response.Results == null || !response.Results.IsSuccess
                ? new Response<T>().AddErrorMessage(response.Results?.Message ?? string.Empty)
                : new Response<T>(response.Results.Payload);
        }
    }
}
