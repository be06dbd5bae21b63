using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using WELVIZO.Model.Utilities;
using Refit;

namespace WELVIZO.Services.Rest
{
    /// <summary>
    /// Repeats a call whose API method carries [RefitRetry] while the server answers one of the
    /// attribute's status codes, up to its retry count; the last failure reaches the caller.
    /// Only API interfaces of the given assembly are considered.
    /// </summary>
    public class RefitRestServiceRetryProxy : IRestService
    {
        private readonly IRestService _restService;
        private readonly Assembly _apiAssembly;

        public RefitRestServiceRetryProxy(IRestService restService, Assembly apiAssembly)
        {
            _restService = restService;
            _apiAssembly = apiAssembly;
        }

        public Task<Response<TResult>> Execute<TApi, TResult>(Expression<Func<TApi, Task<TResult>>> executeApiMethod)
        {
            return WithRetries(GetRetryAttribute(executeApiMethod.Body), () => _restService.Execute(executeApiMethod));
        }

        public Task<Response> Execute<TApi>(Expression<Func<TApi, Task>> executeApiMethod)
        {
            return WithRetries(GetRetryAttribute(executeApiMethod.Body), () => _restService.Execute(executeApiMethod));
        }

        private static async Task<TResponse> WithRetries<TResponse>(RefitRetryAttribute retry, Func<Task<TResponse>> call)
        {
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    return await call().ConfigureAwait(false);
                }
                catch (ApiException exception) when (retry != null && attempt < retry.RetryCount && retry.RetryOnStatusCodes.Contains(exception.StatusCode))
                {
                }
            }
        }

        private RefitRetryAttribute GetRetryAttribute(Expression body)
        {
            var method = (body as MethodCallExpression)?.Method;
            return method != null && method.DeclaringType?.Assembly == _apiAssembly
                ? method.GetCustomAttribute<RefitRetryAttribute>()
                : null;
        }
    }
}
