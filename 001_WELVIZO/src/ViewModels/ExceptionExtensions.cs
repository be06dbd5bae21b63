/*
 * Classifies exceptions raised while loading data. One method maps an exception to the failure
 * reason a list shows: cancelled tasks, web errors and several HTTP statuses on Refit API errors
 * count as connection problems. The other two methods tell an unauthorized API error apart from
 * the rest.
 */
using Refit;
using System;
using System.Net;
using System.Threading.Tasks;

namespace WELVIZO.ViewModels
{
    public static class ExceptionExtensions
    {
        public static ListLoadFailureReason BuildListLoadFailureReason(this Exception ex)
        {
            // An HttpClient request that times out surfaces as TaskCanceledException, so it is
            // treated as a lost connection.
            if (ex is TaskCanceledException)
                return ListLoadFailureReason.NoInternetConnection;
            if(ex is WebException)
                return ListLoadFailureReason.NoInternetConnection;

            // Anything that is not a Refit ApiException at this point has no status code to
            // inspect and is reported as unknown.
            if(!(ex is ApiException apiException))
                return ListLoadFailureReason.Unknown;

            switch(apiException.StatusCode)
            {
                case System.Net.HttpStatusCode.NotImplemented:
                    return ListLoadFailureReason.UnderDev;

                // Not found is reported as a connection problem, like the timeouts below.
                case System.Net.HttpStatusCode.NotFound:
                    return ListLoadFailureReason.NoInternetConnection;
                case System.Net.HttpStatusCode.GatewayTimeout:
                case System.Net.HttpStatusCode.RequestTimeout:
                    return ListLoadFailureReason.NoInternetConnection;

                case System.Net.HttpStatusCode.InternalServerError:
                case System.Net.HttpStatusCode.ServiceUnavailable:
                    return ListLoadFailureReason.InternalServerError;
                default:
                    return ListLoadFailureReason.Unknown;
            }
        }

        public static bool IsApiRelatedException(this Exception e)
        {
            // A 401 API error returns false here and true from IsUnauthorizedApiException. A
            // cancelled task counts as API-related.
            return (e is ApiException && !IsUnauthorizedApiException(e)) || e is TaskCanceledException;
        }

        public static bool IsUnauthorizedApiException(this Exception e)
        {
            return (e is ApiException apiException) && apiException.StatusCode == System.Net.HttpStatusCode.Unauthorized;
        }
    }
}
