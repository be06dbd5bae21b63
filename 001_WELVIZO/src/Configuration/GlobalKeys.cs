/*
 * Static constants for a password-reset page and a OneSignal app id; never instantiated.
 */
namespace WELVIZO.Configuration
{
    public class GlobalKeys
    {
        public const string ResetPasswordUrl = "https://www.helpdesk.example/agent/passwordreminder.aspx";
        public const string OneSignalAppId = "YOUR_ONESIGNAL_APP_ID";

        private GlobalKeys(){}
    }
}
