/*
 * Times each request around the inner handler's send and writes the method, URI, numeric status
 * and elapsed milliseconds as one debug-output line.
 */
using System.Diagnostics;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace WELVIZO.Handlers
{
    /// <summary>
    /// Writes each request, its status and how long it took to the debug output.
    /// </summary>
    public class HttpClientDiagnosticsHandler : DelegatingHandler
    {
        public HttpClientDiagnosticsHandler(HttpMessageHandler innerHandler) : base(innerHandler)
        {
        }

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var stopwatch = Stopwatch.StartNew();
            // If the inner send throws, the exception passes through and no line is written.
            var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            Debug.WriteLine($"{request.Method} {request.RequestUri} -> {(int)response.StatusCode} in {stopwatch.ElapsedMilliseconds} ms");
            return response;
        }
    }
}
