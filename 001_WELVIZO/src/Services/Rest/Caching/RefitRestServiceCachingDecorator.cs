/*
 * Adds response caching in front of another IRestService. For calls that RefitCacheController
 * marks cacheable, storage is checked under a key it builds from the call expression. A stored
 * non-null value is wrapped in a Response without calling the API. Otherwise the wrapped service
 * runs and a successful result is stored for the next call. Non-cacheable calls and calls without
 * a result pass straight through.
 */
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WELVIZO.Model.Utilities;
using WELVIZO.Services.Storage;
 
namespace WELVIZO.Services.Rest.Caching
{    
    public class RefitRestServiceCachingDecorator : IRestService
    {
        private readonly IRestService _decoratedRestService;
        private readonly RefitCacheController _refitCacheController;
        private readonly IStorageService _storageService;
 
        public RefitRestServiceCachingDecorator
        (
            IRestService decoratedRestService,
            RefitCacheController refitCacheController,
            IStorageService storageService
        )
        {
            _decoratedRestService = decoratedRestService;
            _refitCacheController = refitCacheController;
            _storageService = storageService;
        }
 
        public async Task<Response<TResult>> Execute<TApi, TResult>( Expression<Func<TApi, Task<TResult>>> executeApiMethod )
        {
            if ( !_refitCacheController.IsMethodCacheable( executeApiMethod ) ) 
                return await _decoratedRestService.Execute( executeApiMethod ).ConfigureAwait( false );
 
            var cacheKey = _refitCacheController.GetCacheKey( executeApiMethod );
 
            // getting request from cache if exists
            var cachedResult = await _storageService.SafeGet<TResult>( cacheKey );
            if ( cachedResult != null ) return new Response<TResult>( cachedResult );
 
            var apiExecutionResultWithMetaData = await _decoratedRestService.Execute( executeApiMethod );
 
            // Failed responses are returned but not stored, so a later call retries the API
            // instead of serving the failure.
            if ( apiExecutionResultWithMetaData.IsSuccess )
            {
                await _storageService.Store( cacheKey, apiExecutionResultWithMetaData.Results );
            }
 
            return apiExecutionResultWithMetaData;
        }
 
        /// <summary>
        /// Calls returning no result are never cached here.
        /// </summary>
        public Task<Response> Execute<TApi>( Expression<Func<TApi, Task>> executeApiMethod )
        {
            return _decoratedRestService.Execute<TApi>( executeApiMethod );
        }
    }
}
