/*
 * Edits three settings held by SettingsService: the refresh interval in seconds, callback
 * notifications and repeated chat notifications. LoadSavedSettings reads each value into a live
 * property and into a saved copy. CanSaveChanges is true when any live value differs from its
 * copy. The save command is built by UpdateSettingsCommandBuilder from this view model and the
 * service. Toggling either notification switch after loading runs that command at once, while an
 * interval change waits until Dispose, which saves anything still pending.
 */
using System;
using System.Collections.Generic;
using WELVIZO.Commands;
using WELVIZO.Commands.Settings;
using WELVIZO.Hints;
using WELVIZO.Model;
using System.Linq;
using System.Threading.Tasks;
using WELVIZO.Services.Settings;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels
{
    public class SettingsViewModel : BaseApplicationMvxViewModel<string>
    {
        /// <summary>
        /// Each setting has a live field bound to the screen and a saved field holding the last
        /// loaded value; areSettingsLoaded stays false until LoadSavedSettings finishes, which
        /// stops the load itself from triggering saves.
        /// </summary>
        private string _intervalRefreshValue;
        private string savedIntervalRefreshValue;
        private bool isCallbackNotificationEnabled;
        private bool savedIsCallbackNotificationEnabled;
        private bool isRepeatChatNotificationsEnabled;
        private bool savedIsRepeatedNotificationsEnabled;
        private bool areSettingsLoaded;

        /// <summary>
        /// SelectedEntry matches IntervalRefreshValue against IntervalInSeconds in this list, so a
        /// stored interval other than 15, 30, 45 or 60 shows no selection.
        /// </summary>
        public IList<IntervalEntry> Entries { get; } = new List<IntervalEntry>
        {
            new IntervalEntry("15 seconds", 15),
            new IntervalEntry("30 seconds", 30),
            new IntervalEntry("45 seconds", 45),
            new IntervalEntry("1 minute", 60),
        };

        private readonly SettingsService _settingsService;

        public SettingsViewModel(SettingsService settingsService)
        {
            _settingsService = settingsService;
        }

        /// <summary>
        /// int.Parse throws if IntervalRefreshValue is not numeric. A null value, or a value with no
        /// matching entry, such as "10", gives null.
        /// </summary>
        public IntervalEntry SelectedEntry =>
            IntervalRefreshValue == null
                ? null
                : Entries.FirstOrDefault(x => x.IntervalInSeconds == int.Parse(IntervalRefreshValue));

        public string IntervalRefreshValue
        {
            get => _intervalRefreshValue;
            set
            {
                if (SetProperty(ref _intervalRefreshValue, value))
                {
                    // SelectedEntry and CanSaveChanges are both computed from this value, so both
                    // are re-announced; changing the interval does not save on its own.
                    RaisePropertyChanged(() => SelectedEntry);
                    RaisePropertyChanged(() => CanSaveChanges);
                }
            }
        }

        public bool IsCallbackNotificationEnabled
        {
            get => isCallbackNotificationEnabled;
            set
            {
                if (SetProperty(ref isCallbackNotificationEnabled, value))
                {
                    RaisePropertyChanged(() => CanSaveChanges);
                    
                    // While LoadSavedSettings is running this flag is still false, so loading
                    // values never calls SaveChanges.
                    if (areSettingsLoaded)
                    {
                        if (CanSaveChanges)
                            SaveChanges.Execute();
                    }
                }
            }
        }

        public bool IsRepeatChatNotificationsEnabled
        {
            get => isRepeatChatNotificationsEnabled;
            set
            {
                if (SetProperty(ref isRepeatChatNotificationsEnabled, value))
                {
                    RaisePropertyChanged(() => CanSaveChanges);
                    
                    if (areSettingsLoaded)
                    {
                        if (CanSaveChanges)
                            SaveChanges.Execute();
                    }
                }
            }
        }

        /// <summary>
        /// Null and empty interval strings count as equal. For example, a live "30" against a saved
        /// "30" with both switches unchanged gives false, and any single difference gives true.
        /// </summary>
        public bool CanSaveChanges => !((IntervalRefreshValue ?? string.Empty).Equals(savedIntervalRefreshValue ?? string.Empty)
                                      && IsCallbackNotificationEnabled.Equals(savedIsCallbackNotificationEnabled)
                                      && IsRepeatChatNotificationsEnabled.Equals(savedIsRepeatedNotificationsEnabled));

        public MvxCommand SaveChanges => new UpdateSettingsCommandBuilder(this, _settingsService).BuildCommand();

        public override async Task Load()
        {
            await LoadSavedSettings();
            await base.Load();
        }

        public Task UpdateRefreshSetting(int intervalRefreshSeconds)
        {
            // Values below 10 are raised to 10, so 5 becomes "10". The returned task is already
            // complete.
            IntervalRefreshValue = Math.Max(10, intervalRefreshSeconds).ToString();
            return Task.FromResult(true);
        }

        public async override void Close()
        {
            await PresentationChange(new ChangeTabBarStateHint { IsVisible = true });
        }

        public async Task LoadSavedSettings()
        {
            var intervalRefreshSeconds = await _settingsService.GetIntervalRefresh();
            // The chained assignment sets the saved copy first, so when the setter runs,
            // CanSaveChanges already compares equal values and stays false.
            IntervalRefreshValue = savedIntervalRefreshValue = intervalRefreshSeconds.ToString();

            var isCallbackNotificationEnabled = await _settingsService.IsCallbackNotificationEnabled();
            IsCallbackNotificationEnabled = savedIsCallbackNotificationEnabled = isCallbackNotificationEnabled;

            var isRepeatedNotificationsEnabled = await _settingsService.IsRepeatedNotificationsEnabled();
            IsRepeatChatNotificationsEnabled = savedIsRepeatedNotificationsEnabled =
                isRepeatedNotificationsEnabled;

            // Raised explicitly because the saved fields change without notifying, and the setters
            // stay silent when SetProperty sees no change.
            RaisePropertyChanged(() => CanSaveChanges);
            areSettingsLoaded = true;
        }

        public override void Dispose()
        {
            base.Dispose();
            
            // Pending edits, such as an interval that was picked but never saved, are saved when
            // the screen is disposed.
            if (CanSaveChanges)
                SaveChanges.Execute();
        }
    }
}
