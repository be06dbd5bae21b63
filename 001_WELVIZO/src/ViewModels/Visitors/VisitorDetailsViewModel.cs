/*
 * Hosts a visitor's details screen and four injected tab view models for general data, call
 * history, navigation history and notes. Prepare keeps the visitor id and the person adapter and,
 * for a normal navigation, fills the tabs at once from the navigation data. When the screen was
 * opened from a push notification, the tabs are filled in Load instead, after the details are
 * fetched from VisitorService. A fetch that fails or throws shows an error dialog, and dismissing
 * it closes the screen.
 */
using System;
using WELVIZO.Commands;
using WELVIZO.Hints;
using WELVIZO.Messenging.Messages;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.People;
using WELVIZO.Services;
using WELVIZO.Services.Chat;
using WELVIZO.ViewModels.Injection;
using WELVIZO.ViewModels.Base;
using WELVIZO.ViewModels.Visitors.DetailsTabs;
using MvvmCross.Commands;
using System.Threading.Tasks;
using WELVIZO.Model.Utilities;

namespace WELVIZO.ViewModels.Visitors
{
    public class VisitorDetailsViewModel : BaseApplicationMvxViewModel<VisitorDetailsNavigationData>
    {
        private readonly VisitorService _visitorService;
        private bool _isLoading;
        private bool hasLaunchedFromPush;
        private PersonAdapter navigationPersonAdapter;

        public VisitorDetailsViewModel(VisitorService visitorService)
        {
            _visitorService = visitorService;
        }

        public string VisitorId { get; private set; }

        /// <summary>
        /// The injected tabs must be set before Prepare runs, because InitializeData dereferences
        /// them.
        /// </summary>
        [Inject]
        public VisitorDetailsGeneralViewModel General { get; set; }

        [Inject]
        public VisitorDetailsCallHistoryViewModel CallHistory { get; set; }

        [Inject]
        public VisitorDetailsNavHistoryViewModel NavHistory { get; set; }
        
        [Inject]
        public VisitorDetailsNotesViewModel Notes { get; set; }

        public MvxCommand NavigateToDetailsGeneral => new MvxExceptionGuardedCommand(() => ShowViewModel<VisitorDetailsGeneralViewModel>());

        public MvxCommand NavigateToVisitorCallHistory => new MvxExceptionGuardedCommand(() => ShowViewModel<VisitorDetailsCallHistoryViewModel>());

        public MvxCommand NavigateToVisitorNavHistory => new MvxExceptionGuardedCommand(() => ShowViewModel<VisitorDetailsNavHistoryViewModel>());

        public MvxCommand NavigateToNotes => new MvxExceptionGuardedCommand(() => ShowViewModel<VisitorDetailsNotesViewModel>());

        public override void Prepare(VisitorDetailsNavigationData parameter)
        {
            // Stored before InitializeData runs, because it copies VisitorId into the tabs and
            // falls back to the stored adapter.
            VisitorId = parameter.Id;
            navigationPersonAdapter = parameter.PersonAdapter;
            hasLaunchedFromPush = parameter.HasLaunchedFromPush;
                
            // For a push launch, filling the tabs waits until Load has fetched the details.
            if (!hasLaunchedFromPush)
            {
                InitializeData(parameter);
            }

            base.Prepare(parameter);
        }

        public override void OnAppGoesForeground()
        {
            base.OnAppGoesForeground();
            // The returned task is discarded; the tab bar is hidden again each time the app
            // returns to the foreground.
            _ = PresentationChange(new ChangeTabBarStateHint { IsVisible = false });
        }

        private void InitializeData(VisitorDetailsNavigationData parameter)
        {
            // When the data carries no adapter, the one kept from Prepare is used; for example,
            // fetched details with a null PersonAdapter still get the adapter from navigation.
            General.Initialize(parameter.Details, parameter.PersonAdapter ?? navigationPersonAdapter);
            General.VisitorId = VisitorId;
            CallHistory.Initialize(parameter.CallHistory, parameter.PersonAdapter ?? navigationPersonAdapter);
            CallHistory.VisitorId = VisitorId;
            NavHistory.Initialize(parameter.NavigationHistory);
            NavHistory.VisitorId = VisitorId;
            Notes.Initialize(parameter.Notes);
        }

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value);
        }
        
        public override async Task Load()
        {
            await base.Load();

            // Normal navigations were already filled in Prepare, so only push launches fetch here.
            if (!hasLaunchedFromPush)
                return;

            try
            {
                IsLoading = true;
                // Cleared before the fetch so that a later Load does not fetch again.
                hasLaunchedFromPush = false;
                var result = await _visitorService.GetDetails(VisitorId);
                if (!result.IsSuccess)
                {
                    ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                    {

                        Title = "Error",
                        Message = result.FormattedErrorMessages,
                        ActionOnDismiss = () => { Close(); }
                    });
                    return;
                }
                // Gives the fetched data the id this screen was opened with.
                result.Results.Id = VisitorId;

                InitializeData(result.Results);

                IsLoading = false;
            }
            catch (Exception e)
            {
                // The exception is passed to the shared exception guard and the user sees a fixed
                // message; dismissing it closes the screen.
                ServicesLocation.ExceptionGuard.OnException(e);
                ServicesLocation.Messenger.Publish(new MessageMvxDialog(this)
                {

                    Title = "Error",
                    Message = ("Unable to retrieve visitor details. Please try again later."),
                    ActionOnDismiss = () => { Close(); }
                });
            }
        }
    }
}
