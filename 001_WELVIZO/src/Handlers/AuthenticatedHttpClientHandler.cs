/*
 * Acts as an HTTP pipeline stage that attaches a bearer token from the authentication service and
 * passes the request to the inner handler. On a 401 it asks the service for a new token and
 * resends a rebuilt copy of the request once. The body is buffered up front because a request
 * message cannot be sent twice. The retry is therefore built from the saved bytes and copied
 * headers.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using WELVIZO.Services.Authentication;

namespace WELVIZO.Handlers
{
    /// <summary>
    /// Sends every API request with the signed-in operator's access token. When the server
    /// answers 401 the token is refreshed (or the operator silently signed in again with the
    /// stored credentials) and the request is sent once more with the new token.
    /// </summary>
    public class AuthenticatedHttpClientHandler : DelegatingHandler
    {
        private readonly AuthenticationService _authenticationService;

        public AuthenticatedHttpClientHandler(AuthenticationService authenticationService, HttpMessageHandler innerHandler) : base(innerHandler)
        {
            _authenticationService = authenticationService;
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Buffered before the first send, because the retry needs the body bytes after the
            // original content has gone out.
            var content = request.Content == null ? null : await request.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
            var token = await _authenticationService.GetUserToken().ConfigureAwait(false);
            // If getting the token fails, the request goes out without an Authorization header
            // rather than failing here.
            Authorize(request, token.IsSuccess ? token.Results.AccessToken : null);

            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            if (response.StatusCode != HttpStatusCode.Unauthorized)
            {
                return response;
            }

            // There is only one refresh and one retry per request, so a 401 on the retry is
            // returned as it is.
            var refreshed = await _authenticationService.RefreshAccessToken().ConfigureAwait(false);
            if (!refreshed.IsSuccess)
            {
                // When refreshing fails, the original 401 response is returned undisposed for the
                // caller to handle.
                return response;
            }

            // The first response is disposed only once it is certain to be replaced.
            response.Dispose();
            var retry = Copy(request, content);
            Authorize(retry, refreshed.Results.AccessToken);
            return await base.SendAsync(retry, cancellationToken).ConfigureAwait(false);
        }

        private static void Authorize(HttpRequestMessage request, string accessToken)
        {
            request.Headers.Authorization = string.IsNullOrEmpty(accessToken) ? null : new AuthenticationHeaderValue("Bearer", accessToken);
        }

        /// <summary>
        /// Copies method, URI, version and headers. The old Authorization header comes along and is
        /// then overwritten by Authorize.
        /// </summary>
        private static HttpRequestMessage Copy(HttpRequestMessage request, byte[] content)
        {
            var copy = new HttpRequestMessage(request.Method, request.RequestUri) { Version = request.Version };
            foreach (var header in request.Headers)
            {
                copy.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }

            if (content != null)
            {
                copy.Content = new StreamContent(new MemoryStream(content));
                foreach (var header in request.Content.Headers)
                {
                    copy.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }

            return copy;
        }
    }
}
