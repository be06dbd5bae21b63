/*
 * Saves the settings screen. It parses the refresh interval text, stores both notification
 * switches, stores the interval capped at 3600, and then calls Load on the view model. If the
 * interval text is not an integer, nothing is saved at all, including the notification switches.
 */
using System.Threading.Tasks;
using WELVIZO.ViewModels;
using WELVIZO.Services.Settings;
using static System.Math;

namespace WELVIZO.Commands.Settings
{
    public class UpdateSettingsCommandBuilder : AsyncGuardedCommandBuilder
    {
        private readonly SettingsViewModel _settingsViewModel;
        private readonly SettingsService _settingsService;

        public UpdateSettingsCommandBuilder(SettingsViewModel settingsViewModel,
            SettingsService settingsService)
        {
            _settingsViewModel = settingsViewModel;
            _settingsService = settingsService;
        }

        /// <summary>
        /// Opts this command out of the base builder's progress notification.
        /// </summary>
        protected override bool ShouldNotifyAboutProgress => false;

        protected override async Task ExecuteCommandAction()
        {
            var intervalRefreshValue = 30;

            if (!int.TryParse(_settingsViewModel.IntervalRefreshValue, out intervalRefreshValue))
            {
                return;
            }

            // Notifications are stored before the interval, and both are stored before Load runs.
            await _settingsService.UpdateNotificationState(_settingsViewModel.IsCallbackNotificationEnabled,
                _settingsViewModel.IsRepeatChatNotificationsEnabled);

            // Only the upper bound is capped: "5000" is stored as 3600, while "120" stays 120.
            intervalRefreshValue = Min(3600, intervalRefreshValue);
            await _settingsService.UpdateIntervalRefresh(intervalRefreshValue);
            await _settingsViewModel.Load();
        }
    }
}
