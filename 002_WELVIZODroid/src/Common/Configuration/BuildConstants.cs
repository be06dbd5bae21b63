/*
 * Holds one compile-time string constant, AppCenterId, for other code to reference.
 */
namespace WELVIZO.Droid.Common.Configuration
{
    public class BuildConstants
    {
        public const string AppCenterId = "APPCENTER_APP_SECRET";
    }
}
