/*
 * Registers the Android implementations of shared service interfaces in the Autofac container.
 * Registrations marked SingleInstance share one instance for the container's lifetime.
 * AndroidTimer, AndroidCurrentViewModel and the scanned view models have no lifetime set, so
 * Autofac gives a new instance on every resolve.
 */
using Autofac;
using WELVIZO.Droid.Services;
using WELVIZO.Droid.Services.Notifications;
using WELVIZO.Droid.Services.PhoneCall;
using WELVIZO.Droid.Services.Storage;
using WELVIZO.Droid.Services.Timer;
using WELVIZO.PlatformSpecific;
using WELVIZO.Services;
using WELVIZO.Services.Call;
using WELVIZO.Services.Notifications;
using WELVIZO.Services.Notifications.Presenter;
using WELVIZO.Services.Notifications.Presenter.Handlers.AppDomain;
using WELVIZO.Services.Photos;
using WELVIZO.Services.Storage;
using WELVIZO.Services.Timer;

namespace WELVIZO.Droid.Common.Configuration.NinjectConfig.Modules
{
    class PlatformSpecificDependenciesModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            base.Load(builder);
            builder.RegisterType<DroidStorageService>().As<IStorageService>().SingleInstance();
            builder.RegisterType<Services.Versioning.AndroidAppInfo>().As<IAppInfo>().SingleInstance();

            builder.RegisterType<AndroidTimer>().As<ITimer>();
            builder.RegisterType<DroidTemporaryFileStorage>().As<ITemporaryFileStorage>().SingleInstance();
            builder.RegisterType<DroidLastTakenPhotoProvider>().As<ILastTakenPhotoProvider>().SingleInstance();
            builder.RegisterType<DroidFilePicker>().As<IFilePicker>().SingleInstance();
            builder.RegisterType<DroidFileStreamService>().As<IFileStreamService>().SingleInstance();
            builder.RegisterType<UrlDisplayService>().As<IUrlDisplayService>().SingleInstance();

            builder.RegisterType<AndroidCurrentViewModel>().As<IMvxCurrentViewModel>();
            // The presenter is built once, by this lambda, with its own notification id provider.
            // It is given the assembly that contains this module, which is where its handlers are
            // looked up.
            builder.Register(ctx => new RemoteNotificationsPresenter(new PushNotificationsIdProvider(), new[] { GetType().Assembly }))
                .As<IRemoteNotificationsPresenter>().SingleInstance();
            builder.RegisterType<DroidClearNotification>().As<INotificationClear>().SingleInstance();

            builder.RegisterType<PhoneCallPermission>().As<IPhoneCallStatePermission>().SingleInstance();
            // Every MvxViewModel subclass in this assembly is registered under IMvxViewModel,
            // MvxViewModel and its own type. Android-only view models can therefore be resolved
            // either by base type or directly.
            builder.RegisterAssemblyTypes(typeof(PlatformSpecificDependenciesModule).Assembly)
                .AssignableTo<MvvmCross.ViewModels.MvxViewModel>().As<MvvmCross.ViewModels.IMvxViewModel, MvvmCross.ViewModels.MvxViewModel>().AsSelf();
        }
    }
}
