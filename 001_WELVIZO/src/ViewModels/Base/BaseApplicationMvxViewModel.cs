/*
 * Shared base for the app's MvvmCross view models: it keeps the current operator and their online
 * flag, the navigation parameter, and the pause state that gates message observers. The
 * constructor registers an observer for operator status messages; Resumed and Paused switch
 * observing on and off, and Dispose pauses if the view model is still running. The operator is
 * read from storage on Load and on each ViewAppeared. The parameter set in Prepare is saved to and
 * restored from the state bundle as JSON.
 */
using System;
using System.Threading.Tasks;
using WELVIZO.Commands;
using WELVIZO.Commands.ProfileVM;
using WELVIZO.Configuration.Constants;
using WELVIZO.Messenging.Messages;
using WELVIZO.Messenging.Messages.Operators;
using WELVIZO.Messenging.Observers;
using WELVIZO.Messenging.Observers.Base;
using WELVIZO.Model.Login;
using WELVIZO.Model.Utilities;
using WELVIZO.PlatformSpecific;
using WELVIZO.Services;
using WELVIZO.Services.Storage;
using WELVIZO.ViewModels.Injection;
using WELVIZO.ViewModels.Tabs;
using Newtonsoft.Json;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Localization;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace WELVIZO.ViewModels.Base
{
    /// <summary>
    /// IsPaused starts true, so message observers run only between Resumed and Paused;
    /// IsAppInBackground starts false, as a view model is made while the app is in front.
    /// </summary>
    public class BaseApplicationMvxViewModel<TInitParams> : MvxViewModel<TInitParams>, IBaseApplicationViewModel, IDisposable
        where TInitParams : class
    {
        protected readonly MvxMessageObserversController MessageObservers;
        private Model.ServiceObjects.People.Agent currentOperator;
        private bool isOperatorOnline;
        private IAppInfo _appInfo;
        public bool IsPaused { get; private set; } = true;
        public bool IsAppInBackground { get; private set; }

        public BaseApplicationMvxViewModel()
        {
            MessageObservers = new MvxMessageObserversController(ServicesLocation.Messenger)
                    .AddObservers
                    (
                        new InvokeActionMessageObserver<OperatorStatusChangedMvxMessage>
                        (msg =>
                        {
                            // A status message updates both the cached operator's own flag and
                            // IsOperatorOnline, so both show the same state; with no operator
                            // loaded, only the flag changes.
                            if (CurrentOperator != null)
                            {
                                CurrentOperator.IsOnline = msg.IsOnline;
                            }
                            IsOperatorOnline = msg.IsOnline;
                            
                        })
                    )
                ;
            _appInfo = Mvx.Resolve<IAppInfo>();
            AutofacResolver.InjectProperties(this);
        }

        public virtual Model.ServiceObjects.People.Agent CurrentOperator
        {
            get => currentOperator;
            set
            {
                // Only an actual change recomputes IsOperatorOnline from the new operator (false
                // when it is null) and calls OnCurrentOperatorChanged.
                if (SetProperty(ref currentOperator, value))
                {
                    IsOperatorOnline = currentOperator?.IsOnline ?? false;
                    OnCurrentOperatorChanged();
                }
            }
        }

        public virtual bool IsOperatorOnline
        {
            get => isOperatorOnline;
            set => SetProperty(ref isOperatorOnline, value);
        }

        public IMvxLanguageBinder TextSource => new MvxLanguageBinder(null, null);

        /// <summary>
        /// Each read of this and the other command properties builds a new command instance.
        /// </summary>
        public MvxCommand OperatorListCommand => new MvxExceptionGuardedCommand(() => ShowViewModel<AgentsTabViewModel>());
        
        public MvxCommand GoOnline =>
            new GoOnlineToggleUserStatusCommandBuilder<TInitParams>(this,
                    Mvx.Resolve<OperatorStatusService>())
                .BuildCommand();

        public MvxCommand GoOffline =>
            new GoOfflineToggleUserStatusCommandBuilder<TInitParams>(this,
                    Mvx.Resolve<OperatorStatusService>())
                .BuildCommand();

        public virtual MvxCommand CloseCommand => new MvxExceptionGuardedCommand(() => Close());

        public Task<bool> PresentationChange(MvxPresentationHint hint) => Mvx.IoCProvider.Resolve<IMvxNavigationService>().ChangePresentation(hint);

        public virtual void Resumed()
        {
            IsPaused = false;
            // Observers start before the queued long-running operation messages are resent and
            // cleared, so registered observers are already listening.
            MessageObservers.StartObserving();
            ServicesLocation.MessageQueue.ResendAndClearMessages<LongRunningAsyncOperationMvxMessage>();
        }

        public virtual void Paused()
        {
            IsPaused = true;
            MessageObservers.StopObserving();
        }

        public virtual void OnAppGoesForeground() => IsAppInBackground = false;

        public virtual void OnAppGoesBackground() => IsAppInBackground = true;

        public void ShowViewModel<TViewModel>() where TViewModel : IMvxViewModel =>
            Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<TViewModel>();

        public void ShowViewModel<TViewModel, TInitializationParam>(TInitializationParam param) 
            where TViewModel : IMvxViewModel<TInitializationParam>
            where TInitializationParam: class
            => Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate<TViewModel, TInitializationParam>(param);

        /// <summary>
        /// Reads the token stored under the "UserToken" key and attaches the current operator to
        /// it; a missing token becomes a failure response instead of null.
        /// </summary>
        protected async Task<Response<UserToken>> GetUserToken()
        {
            var token = await Mvx.Resolve<IStorageService>().SafeGet<UserToken>("UserToken");

            if (token != null)
            {
                token.OperatorData = CurrentOperator;
            }

            return token == null
                ? new Response<UserToken>().SetAsFailureResponse()
                : new Response<UserToken>(token);
        }

        public bool IsLoaded { get; set; }

        public virtual async Task Load()
        {
            IsLoaded = true;
            await GetCurrentOperator(true);
        }

        /// <summary>
        /// Forces a fresh read of the operator each time the view appears, then raises
        /// IsOperatorOnline even if its value did not change, so bindings read it again.
        /// </summary>
        public override async void ViewAppeared()
        {
            base.ViewAppeared();
            await GetCurrentOperator(true);
            RaisePropertyChanged(() => IsOperatorOnline);
        }

        protected virtual void OnCurrentOperatorChanged()
        {
        }

        public override void Prepare(TInitParams parameter)
        {
            Parameter = parameter;
        }

        public TInitParams Parameter { get; protected set; }

        /// <summary>
        /// The parameter is stored as JSON under the "Parameter" key, and only when it is set;
        /// ReloadFromBundle reads the same key back.
        /// </summary>
        protected override void SaveStateToBundle(IMvxBundle bundle)
        {
            base.SaveStateToBundle(bundle);

            if (Parameter != null)
            {
                bundle.Data.Add("Parameter", JsonConvert.SerializeObject(Parameter));
            }
        }

        protected override void ReloadFromBundle(IMvxBundle state)
        {
            base.ReloadFromBundle(state);
            string serialized = null;

            // SafeGetData may yield null, which the null-conditional operator skips; the restored
            // value goes through Prepare, so an override of Prepare sees it as it would on first
            // navigation.
            state.SafeGetData()?.TryGetValue("Parameter", out serialized);
            if (serialized != null)
            {
                var param = JsonConvert.DeserializeObject<TInitParams>(serialized);
                Prepare(param);
            }
        }

        /// <summary>
        /// Returns the cached operator unless it is null or forceFlush is set. Otherwise it loads
        /// the operator from storage through the CurrentOperator setter, so IsOperatorOnline and
        /// OnCurrentOperatorChanged follow; a null from storage clears the operator.
        /// </summary>
        public async Task<Model.ServiceObjects.People.Agent> GetCurrentOperator(bool forceFlush = false)
        {
            if(CurrentOperator != null && !forceFlush) return CurrentOperator;
                
            CurrentOperator = await Mvx.IoCProvider.Resolve<IStorageService>()
                .SafeGet<Model.ServiceObjects.People.Agent>(AkavacheKeys.CurrentAgentCacheKey);
            return currentOperator;
        }

        public virtual void Close()
        {
            Mvx.IoCProvider.Resolve<IMvxNavigationService>().Close(this);
        }

        /// <summary>
        /// Pauses only while still resumed, so the observers are not stopped twice.
        /// </summary>
        public virtual void Dispose()
        {
            if (!IsPaused)
            {
                Paused();
            }
        }
    }
}
