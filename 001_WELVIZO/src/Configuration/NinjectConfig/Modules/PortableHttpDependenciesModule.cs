/*
 * Autofac module that builds the HTTP stack. An unauthenticated client bound to the login URL
 * feeds RestLoginService. Other services get an HttpClient wrapped in
 * AuthenticatedHttpClientHandler and a layered IRestService. Named registrations link each layer
 * to the one it wraps, so inserting a layer means re-pointing the names.
 */
using Autofac;
using Autofac.Core;
using WELVIZO.Configuration.Constants;
using WELVIZO.Handlers;
using WELVIZO.Services;
using WELVIZO.Services.Authentication;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.Caching;
using System.Net.Http;
using System.Reflection;

namespace WELVIZO.Configuration.NinjectConfig.Modules
{
    public class PortableHttpDependenciesModule : Autofac.Module
    {
        public const string RestLoginServiceName = "RestLoginService";
        public const string AuthenticationServiceName = "AuthenticationService";

        /// <summary>
        /// Each name labels the inner layer handed to the class it is named after. The retry-proxy
        /// name marks the plain RefitRestService that the proxy wraps, and the caching-decorator
        /// name marks the proxy that the cache wraps.
        /// </summary>
        public const string RefitRestServiceRetryProxyName = "RefitRestServiceRetryProxy";
        public const string RefitRestServiceCachingDecoratorName = "RefitRestServiceCachingDecorator";

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // This client is created once, when the module loads, and is captured by the factory
            // below. Every login REST service therefore shares this one client and its diagnostics
            // handler chain.
            var client = new HttpClient(new HttpClientDiagnosticsHandler(new HttpClientHandler()))
            {
                Timeout = APIConfiguration.TimeoutTimeSpan,
                BaseAddress = APIConfiguration.LoginUrl
            };

            // The registration is named, so it is never the default IRestService, and only
            // RestLoginService receives it.
            builder.Register(c => new RefitRestService(() => client))
                   .Named<IRestService>(RestLoginServiceName);

            builder.RegisterType<RestLoginService>()
                   .As<IRestLoginService>()
                   .WithParameter(ResolvedParameter.ForNamed<IRestService>(RestLoginServiceName));

            // The registration has no name and no lifetime, so each resolution builds a new client
            // and handler chain. It resolves the concrete AuthenticationService, not the decorated
            // IAuthenticationService chain.
            builder.Register(context => new HttpClient(
                  new AuthenticatedHttpClientHandler(
                        context.Resolve<AuthenticationService>(),
                        new HttpClientDiagnosticsHandler(new HttpClientHandler()))){
                        Timeout = APIConfiguration.TimeoutTimeSpan
                });

            builder.RegisterType<RefitCacheController>()
                   .AsSelf()
                   .SingleInstance();

            // Innermost REST layer, reachable only by the retry-proxy name.
            builder.RegisterType<RefitRestService>()
                   .Named<IRestService>(RefitRestServiceRetryProxyName);

            //Registers decorators
            builder.Register(c => new RefitRestServiceRetryProxy(
                c.ResolveNamed<IRestService>(RefitRestServiceRetryProxyName),
                typeof(ApplicationSetup).GetTypeInfo().Assembly))
                .Named<IRestService>(RefitRestServiceCachingDecoratorName);

            // The IRestService the services get: the caching decorator around the retry proxy
            // around the plain RefitRestService.
            builder.RegisterType<RefitRestServiceCachingDecorator>()
                .As<IRestService>()
                .WithParameter(ResolvedParameter.ForNamed<IRestService>(RefitRestServiceCachingDecoratorName));

        }
    }
}
