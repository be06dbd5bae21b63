/*
 * Shared storage keys and default timing values for settings.
 */
namespace WELVIZO.Services
{
    public static class SettingsConstants
    {
        /// <summary>
        /// The key's value is the property's own name, "IntervalRefreshKey".
        /// </summary>
        public static string IntervalRefreshKey => nameof(IntervalRefreshKey);

        public static int DefaultRefreshIntervalInSeconds => 30;

        public static int RefreshFiltersListIntervalInMinutes => 5;

        public static string LoginKey = "EmailLoginKey";
    }
}
