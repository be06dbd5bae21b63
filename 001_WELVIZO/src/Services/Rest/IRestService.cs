using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WELVIZO.Model.Utilities;

namespace WELVIZO.Services.Rest
{
    /// <summary>
    /// Runs a call on a Refit API interface and wraps its result.
    /// </summary>
    public interface IRestService
    {
        Task<Response<TResult>> Execute<TApi, TResult>(Expression<Func<TApi, Task<TResult>>> executeApiMethod);

        Task<Response> Execute<TApi>(Expression<Func<TApi, Task>> executeApiMethod);
    }
}
