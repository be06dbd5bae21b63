/*
 * Both methods read the expression body as a direct method call on TApi, such as api =>
 * api.Get(id). Any other body makes the cast throw InvalidCastException. The attribute lookup is
 * remembered per interface and method in _methods. The cache key is rebuilt on every call by
 * evaluating the argument expressions.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;

namespace WELVIZO.Services.Rest.Caching
{
    /// <summary>
    /// Tells which API calls may be cached ([RefitCache] on the method) and builds their cache
    /// key from the interface, the method and the arguments marked [RefitCachePrimaryKey].
    /// </summary>
    public class RefitCacheController
    {
        /// <summary>
        /// Used as a set: the stored key object itself carries the resolved attribute, which may be
        /// null for methods without one.
        /// </summary>
        private readonly ConcurrentDictionary<MethodCacheDetails, MethodCacheDetails> _methods = new ConcurrentDictionary<MethodCacheDetails, MethodCacheDetails>();

        public bool IsMethodCacheable<TApi, TResult>(Expression<Func<TApi, Task<TResult>>> executeApiMethod)
        {
            return GetRefitCacheAttribute(executeApiMethod) != null;
        }

        public RefitCacheAttribute GetRefitCacheAttribute<TApi, TResult>(Expression<Func<TApi, Task<TResult>>> executeApiMethod)
        {
            var call = (MethodCallExpression)executeApiMethod.Body;
            // If two threads miss at the same time, the factory may run for both; that only
            // repeats a reflection lookup.
            var details = _methods.GetOrAdd(new MethodCacheDetails(typeof(TApi), call.Method), key =>
            {
                key.CacheAttribute = key.MethodInfo.GetCustomAttribute<RefitCacheAttribute>();
                return key;
            });
            return details.CacheAttribute;
        }

        public string GetCacheKey<TApi, TResult>(Expression<Func<TApi, Task<TResult>>> executeApiMethod)
        {
            var call = (MethodCallExpression)executeApiMethod.Body;
            // Each marked parameter's argument expression is compiled and invoked to get its
            // current value. A null value becomes an empty segment.
            var keys = call.Method.GetParameters()
                .Select((parameter, index) => new { parameter, index })
                .Where(x => x.parameter.GetCustomAttribute<RefitCachePrimaryKeyAttribute>() != null)
                .Select(x => Expression.Lambda(call.Arguments[x.index]).Compile().DynamicInvoke()?.ToString());
            // Example: interface FullName "N.IApi" and method Get(int id) with id marked, called
            // with 7, gives "N.IApi.Get(7)". Two marked arguments 7 and "x" give
            // "N.IApi.Get(7,x)". With no marked parameters every call of the method shares one
            // key.
            return $"{typeof(TApi).FullName}.{call.Method.Name}({string.Join(",", keys)})";
        }
    }
}
