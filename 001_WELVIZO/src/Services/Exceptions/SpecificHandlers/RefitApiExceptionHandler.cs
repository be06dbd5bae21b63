using System;
using System.Globalization;
using WELVIZO.Messenging.Messages;
using WELVIZO.Services.Authentication;
using WELVIZO.ValueConverters;
using WELVIZO.ViewModels;
using MvvmCross;
using MvvmCross.Navigation;
using Refit;

namespace WELVIZO.Services.Exceptions.SpecificHandlers
{
    /// <summary>
    /// A failed API call: an answer 401 that neither token refresh nor silent sign-in could mend
    /// ends the session and shows the sign-in screen (unless that screen has turned this off);
    /// any other failure is told to the user.
    /// </summary>
    [HandlesException(typeof(ApiException))]
    public class RefitApiExceptionHandler : IExceptionHandler
    {
        public static bool IsHandlingUnauthorized { get; set; } = true;

        public bool HandleException(Exception e)
        {
            if (e.IsUnauthorizedApiException())
            {
                if (!IsHandlingUnauthorized)
                {
                    return false;
                }

                EndSession();
                return true;
            }

            ServicesLocation.Messenger.Publish(new ToastMvxMessage(this, (string)new EmptyListFailureTextValueConverter().Convert(e.BuildListLoadFailureReason(), typeof(string), null, CultureInfo.CurrentCulture))
            {
                Style = ToastMvxMessage.ToastStyle.Error
            });
            return true;
        }

        // Not waited for here: the sign-out's own calls go on on the main thread this runs on.
        private static async void EndSession()
        {
            await Mvx.IoCProvider.Resolve<IAuthenticationService>().SignOut();
            Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<LoginViewModel>();
        }
    }
}
