using System;
using Refit;

namespace WELVIZO.Services.Rest.Caching
{
    /// <summary>
    /// Enables caching on a REST method
    /// </summary>
    public class RefitCacheAttribute : Attribute
    {
        /// <summary>
        /// Time-To-Live for the cache
        /// </summary>
        public TimeSpan? CacheTtl { get; }

        /// <summary>
        /// Creates an instance of the <see cref="RefitCacheAttribute"/> attribute with no explicit timespan. If a previous cached value is available, it will be returned
        /// and a background call will be made to update the cached value. Otherwise, a normal REST request will be made. Its response will be returned and the
        /// cached value will be updated
        /// </summary>
        public RefitCacheAttribute()
        {
        }

        /// <summary>
        /// Creates an instance of the <see cref="RefitCacheAttribute"/> attribute, specifying a <paramref name="ttlInSeconds"/>. If a previous cached value is
        /// available and the TTL has not been exceeded, the value in the cache will be returned and no background network call will be made. Otherwise, the
        /// cached value won't be considered and a normal REST request will be made. Its response will be returned and the cached value will be updated 
        /// </summary>
        /// <param name="ttlInSeconds">Time-To-Live in seconds, if past this duration of time has elapsed, don't consider the cached value</param>
        public RefitCacheAttribute(int ttlInSeconds) : this(TimeSpan.FromSeconds(ttlInSeconds))
        {
        }

        /// <summary>
        /// Creates an instance of the <see cref="RefitCacheAttribute"/> attribute, specifying a <paramref name="ttlHours"/> and a <paramref name="ttlSeconds"/>. If a previous cached value is
        /// available and the combined (Hours + Seconds) TTL hasn't been exceeded, the value in the cache will be returned and no background network call will be made. Otherwise, the
        /// cached value won't be considered and a normal REST request will be made. Its response will be returned and the cached value will be updated 
        /// </summary>
        /// <param name="ttlHours">Time-To-Live in hours, if past this duration of time has elapsed, don't consider the cached value</param>
        /// <param name="ttlSeconds">Time-To-Live in seconds, if past this duration of time has elapsed, don't consider the cached value</param>
        public RefitCacheAttribute(int ttlHours, int ttlSeconds) : this(TimeSpan.FromHours(ttlHours).Add(TimeSpan.FromSeconds(ttlSeconds)))
        {
        }

        /// <summary>
        /// Creates an instance of the <see cref="RefitCacheAttribute"/> attribute, specifying a <paramref name="cacheTtl"/>. If a previous cached value is
        /// available and the TTL has not been exceeded, the value in the cache will be returned and no background network call will be made. Otherwise, the
        /// cached value won't be considered and a normal REST request will be made. Its response will be returned and the cached value will be updated 
        /// </summary>
        /// <param name="cacheTtl">Time-To-Live, if past this duration of time has elapsed, don't consider the cached value</param>
        public RefitCacheAttribute(TimeSpan cacheTtl)
        {
            // Only the constructors that take a duration set this value; the parameterless
            // constructor leaves it null, which the summaries describe as returning the cached
            // value and refreshing it in the background. For example, (1, 30) gives 1 hour plus 30
            // seconds, that is 3630 seconds.
            CacheTtl = cacheTtl;
        }
    }
}
