/*
 * Drives the main tabbed screen and two background jobs that run on the shared
 * ServicesLocation.Timer. The constructor builds the operator-online job and copies its updates
 * into CurrentOperator and IsOperatorOnline. Load builds and starts the filter-list refresh job.
 * Paused stops both jobs, Resumed restarts the filter job if Load has already created it, re-reads
 * the current operator and then starts the online job, and Dispose stops both. The commands open
 * the tab screens, and the FAQ, profile and settings commands hide the tab bar first.
 */
using WELVIZO.Commands;
using WELVIZO.Commands.Login;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using WELVIZO.Hints;
using Polly;

using WELVIZO.Model.ServiceObjects.Tickets;
using WELVIZO.Services;
using WELVIZO.Services.Authentication;
using WELVIZO.Services.Filters;
using WELVIZO.Services.Jobs;
using WELVIZO.Services.Rest;
using WELVIZO.Services.Storage;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Tabs;
using WELVIZO.ViewModels.Tickets;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using Refit;

namespace WELVIZO.ViewModels
{
    public class MainViewModel : BaseApplicationMvxViewModel<string>
    {

        private Job _filterListRefreshJob;
        private readonly Job _updateOperatorOnlineStatus;
        private readonly IAuthenticationService _authService;
        private readonly IFiltersService _filtersService;
        private readonly IStorageService _storageService;

        public MainViewModel(IAuthenticationService authService, IFiltersService filtersService, IRestService restService, IStorageService storageService)
        {
            _authService = authService;
            _filtersService = filtersService;
            _storageService = storageService;
            var onlineStateJob = new UpdateCurrentOperatorOnlineStateJob(ServicesLocation.Timer, restService, storageService);
            _updateOperatorOnlineStatus = onlineStateJob;
            // Status updates are dropped while CurrentOperator is null; otherwise the operator
            // object and the base IsOperatorOnline flag are set together so the two agree.
            onlineStateJob.OnlineStateUpdated += status =>
            {
                if (CurrentOperator != null)
                {
                    CurrentOperator.IsOnline = status;
                    IsOperatorOnline = status;
                }
            };
        }
        
        public override async Task Load()
        {
            await base.Load();
            // Clears the back stack so the main screen becomes the navigation root.
            await PresentationChange(new ClearNavigationStackHint());

            // The setting is in minutes: a value of 5, for example, gives an ExecutePeriod of five
            // minutes.
            var interval = SettingsConstants.RefreshFiltersListIntervalInMinutes;
            _filterListRefreshJob = new FiltersListRefreshJob(ServicesLocation.Timer, _filtersService, _storageService);
            _filterListRefreshJob.ExecutePeriod = TimeSpan.FromMinutes(interval);

            _filterListRefreshJob.Start();
        }

        public override void Paused()
        {
            base.Paused();

            _filterListRefreshJob?.Stop();
            _updateOperatorOnlineStatus?.Stop();
        }

        public override async void Resumed()
        {
            base.Resumed();
            
            // The filter job exists only after Load has run, so a resume that comes before Load
            // skips this block; the period is read from the setting again before the job restarts.
            if (_filterListRefreshJob != null)
            {
                var interval = SettingsConstants.RefreshFiltersListIntervalInMinutes;
                _filterListRefreshJob.ExecutePeriod = TimeSpan.FromMinutes(interval);
                _filterListRefreshJob?.Start();
            }
            // Waits for the operator refresh, with forceFlush set, before it starts the
            // online-state job.
            await GetCurrentOperator(forceFlush: true);
            _updateOperatorOnlineStatus?.Start();
        }

        public MvxCommand Visitors => new MvxExceptionGuardedCommand(() => ShowViewModel<VisitorTabViewModel>());

        public MvxCommand Agents => new MvxExceptionGuardedCommand(() => ShowViewModel<AgentsTabViewModel>());

        public MvxCommand Tickets => new MvxExceptionGuardedCommand(() => ShowViewModel<TicketsListViewModel>());

        public MvxCommand Calls => new MvxExceptionGuardedCommand(() => ShowViewModel<CallLogsTabViewModel>());

        /// <summary>
        /// Awaits hiding the tab bar before showing the knowledge screen.
        /// </summary>
        public MvxCommand FAQ => new MvxExceptionGuardedCommand(async () =>
        {
            await PresentationChange(new ChangeTabBarStateHint { IsVisible = false }); ;
            ShowViewModel<KnowledgeTabViewModel>();
        });
        public MvxCommand SignOutCommand => new SignOutCommandBuilder<string>(_authService, this).BuildCommand();
        
        /// <summary>
        /// ProfileViewModel.Close shows the tab bar again.
        /// </summary>
        public MvxCommand ProfileCommand => new MvxExceptionGuardedCommand(async () =>
        {
            await PresentationChange(new ChangeTabBarStateHint { IsVisible = false });
            ShowViewModel<ProfileViewModel>();
        });

        /// <summary>
        /// SettingsViewModel.Close shows the tab bar again.
        /// </summary>
        public MvxCommand SettingsCommand => new MvxExceptionGuardedCommand(async () =>
        {
            await PresentationChange(new ChangeTabBarStateHint { IsVisible = false });
            ShowViewModel<SettingsViewModel>();
        });
        
        /// <summary>
        /// The null checks cover a view model that is disposed before Load has created the filter
        /// job.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();

            _filterListRefreshJob?.Stop();
            _updateOperatorOnlineStatus?.Stop();
        }
    }
}
