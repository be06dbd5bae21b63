/*
 * Autofac module that registers the application services and builds the IAuthenticationService
 * decorator chain. From outside in, the chain is SubscriptionToNotifications, OperatorDetails,
 * UserSettings, FilterFetch and then the plain AuthenticationService. Named registrations link the
 * inner layers, and a factory adds the outer two. The plain AuthenticationService is also
 * registered directly as IAuthenticationService. The factory is registered later, and Autofac's
 * default for a service is its last registration, so consumers of the interface receive the full
 * chain.
 */
using System.Reflection;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.Services;
using WELVIZO.Services;
using WELVIZO.Services.Authentication;
using WELVIZO.Services.Authentication.Decorators;
using WELVIZO.Services.Call;
using WELVIZO.Services.Chat;
using WELVIZO.Services.Chat.Operator;
using WELVIZO.Services.Exceptions;
using WELVIZO.Services.Filters;
using WELVIZO.Services.Notifications;
using WELVIZO.Services.PlatformSpecific;
using WELVIZO.Services.Pickers;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Rest.Caching;
using WELVIZO.Services.Settings;
using WELVIZO.Services.Storage;
using Autofac;
using Autofac.Core;

namespace WELVIZO.Configuration.NinjectConfig.Modules
{
    internal class PortableServicesDependenciesModule : Autofac.Module
    {
        /// <summary>
        /// As in the HTTP module, each name marks the inner service handed to the class it is named
        /// after.
        /// </summary>
        public const string FilterFetchAuthServiceDecoratorName = "FilterFetchAuthServiceDecorator";
        public const string UserSettingsAuthServiceDecoratorName = "UserSettingsAuthServiceDecorator";
        public const string OperatorDetailsAuthServiceDecoratorName = "OperatorDetailsAuthServiceDecorator";

        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);

            // Types with SingleInstance keep one instance for the container's lifetime. Types
            // registered without it get a new instance on every resolution.
            builder.RegisterType<ExceptionGuard>()
                   .AsSelf()
                   .SingleInstance();

            builder.RegisterType<MessageQueue>()
                   .AsSelf()
                   .SingleInstance();

            builder.RegisterType<PickOperatorService>()
                   .AsSelf()
                   .SingleInstance();

            builder.RegisterType<JwtTokenDecoder>()
                   .As<IJwtTokenDecoder>()
                   .SingleInstance();

            builder.RegisterType<FiltersService>()
                   .As<IFiltersService>()
                   .SingleInstance();

            builder.RegisterType<OnDevice>()
                   .As<IOnDevice>()
                   .SingleInstance();

            builder.RegisterType<AttachmentServices>()
                   .AsSelf();

            // A new factory is built for each resolution, scanning this module's assembly.
            builder.Register(context => new AttributeBasedExceptionHandlerFactory(typeof(PortableServicesDependenciesModule).GetTypeInfo().Assembly))
                   .As<IExceptionHandler>();

            // This registration makes the undecorated service resolvable as itself, for example by
            // the authenticated HTTP handler.
            builder.RegisterType<AuthenticationService>()
                   .AsSelf()
                   .As<IAuthenticationService>();

            // Innermost layer of the chain, reachable only by name.
            builder.RegisterType<AuthenticationService>()
                   .Named<IAuthenticationService>(FilterFetchAuthServiceDecoratorName);

            // FilterFetch wraps the plain service and is itself published under the name that
            // UserSettings asks for.
            builder.RegisterType<FilterFetchAuthServiceDecorator>()
                   .Named<IAuthenticationService>(UserSettingsAuthServiceDecoratorName)
                   .WithParameter(ResolvedParameter.ForNamed<IAuthenticationService>(FilterFetchAuthServiceDecoratorName));

            builder.RegisterType<UserSettingsAuthServiceDecorator>()
                   .Named<IAuthenticationService>(OperatorDetailsAuthServiceDecoratorName)
                   .WithParameter(ResolvedParameter.ForNamed<IAuthenticationService>(UserSettingsAuthServiceDecoratorName));

            // The outer two layers are built by hand. OperatorDetails wraps the UserSettings
            // layer, which is resolved here through OperatorDetailsAuthServiceDecoratorName, and
            // SubscriptionToNotifications wraps OperatorDetails.
            builder.Register(context =>
            {
                var decoratee = context.ResolveNamed<IAuthenticationService>(OperatorDetailsAuthServiceDecoratorName);
                // Both decorators share this single IRestService instance, the caching chain from
                // the HTTP module.
                var rest = context.Resolve<IRestService>();
                // OperatorStatusService is registered below without SingleInstance, so this is a
                // fresh instance. Registration order does not matter because the factory resolves
                // it only when it runs.
                var operatorStatusService = context.Resolve<OperatorStatusService>();
                var storageService = context.Resolve<IStorageService>();
                var notificationsClear = context.Resolve<INotificationClear>();
                var operatorDetailsAuthServiceDecorator = new OperatorDetailsAuthServiceDecorator(
                    decoratee, 
                    rest,
                    operatorStatusService,
                    storageService); 
                var subscriptionToNotificationsAuthServiceDecorator = new SubscriptionToNotificationsAuthServiceDecorator(
                    operatorDetailsAuthServiceDecorator,
                    rest,
                    notificationsClear);

                return subscriptionToNotificationsAuthServiceDecorator;
            })
                .As<IAuthenticationService>();

            builder.RegisterType<ChatMessengingService>()
                   .AsSelf()
                   .SingleInstance();

            builder.RegisterType<ClientChatChannelMessageService>()
                   .AsSelf();

            // Consumers of the interface get the auto-retry proxy. The concrete channel service
            // stays resolvable directly and supplies the proxy's inner instance.
            builder.Register(ctx => new ClientChatAutoRetryMessengingServiceProxy(ctx.Resolve<ClientChatChannelMessageService>()))
                   .As<IClientChatChannelMessageService>();

            builder.RegisterType<OperatorChatMessageService>()
                   .AsSelf()
                   .As<IOperatorChatMessageService>();

            builder.RegisterType<VisitorService>()
                   .AsSelf();

            builder.RegisterType<SettingsService>()
                   .AsSelf();

            builder.RegisterType<OperatorStatusService>()
                   .AsSelf();

            // One callback call service is shared across the app.
            builder.RegisterType<CallbackCallService>()
                   .AsSelf()
                   .SingleInstance();
        }
    }
}
