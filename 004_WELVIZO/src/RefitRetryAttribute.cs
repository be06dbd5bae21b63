/*
 * Attribute that only stores a retry count and the HTTP status codes on which a retry applies.
 */
using System;
using System.Net;

namespace WELVIZO
{
    public class RefitRetryAttribute : Attribute
    {
        /// <summary>
        /// With no arguments, this allows three retries on 502, 504, 500, 404, 408 and 503
        /// responses.
        /// </summary>
        public RefitRetryAttribute(int retryCount = 3)
            : this(retryCount, HttpStatusCode.BadGateway, HttpStatusCode.GatewayTimeout, HttpStatusCode.InternalServerError, HttpStatusCode.NotFound, HttpStatusCode.RequestTimeout, HttpStatusCode.ServiceUnavailable)
        {
        }

        public RefitRetryAttribute(int retryCount, params HttpStatusCode[] retryOnStatusCodes)
        {
            RetryOnStatusCodes = retryOnStatusCodes;
            RetryCount = retryCount;
        }

        public int RetryCount { get; }

        public HttpStatusCode[] RetryOnStatusCodes { get; }
    }
}
