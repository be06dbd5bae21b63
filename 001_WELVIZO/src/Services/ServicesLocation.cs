/*
 * Static shortcuts to shared services. Each property resolves from the MvvmCross container on
 * every read and caches nothing.
 */
using System.Globalization;
using MvvmCross;
using MvvmCross.Localization;
using MvvmCross.Plugin.Messenger;
using MvvmCross.Plugin.ResxLocalization;
using WELVIZO.Messenging.Messages;
using WELVIZO.Services.Exceptions;
using WELVIZO.Services.Timer;

namespace WELVIZO.Services
{
    public static class ServicesLocation
    {
        public static IMvxMessenger Messenger => Mvx.Resolve<IMvxMessenger>();

        public static ExceptionGuard ExceptionGuard => Mvx.Resolve<ExceptionGuard>();

        public static ITimer Timer => Mvx.Resolve<ITimer>();

        public static MessageQueue MessageQueue => Mvx.Resolve<MessageQueue>();

        public static IUrlDisplayService UrlDisplayService => Mvx.Resolve<IUrlDisplayService>();

        /// <summary>
        /// This yields null when the registered text provider is not an MvxResxTextProvider.
        /// </summary>
        public static CultureInfo CultureInfo => (Mvx.Resolve<IMvxTextProvider>() as MvxResxTextProvider)?.CurrentLanguage;
    }
}
