/*
 * Backs a forgot-password screen whose username can be pre-filled from the navigation id. Prepare
 * stores the id in a field, and Load later copies it into Username, so Prepare must run before
 * Load. CanRequest is true only while the username holds non-whitespace text. The command
 * properties build a new command object on every read.
 */
using System;
using System.Threading.Tasks;
using WELVIZO.Commands;
using WELVIZO.Commands.Login;
using WELVIZO.Model.Navigation;
using WELVIZO.PlatformSpecific;
using WELVIZO.Services.Rest;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels
{
    public class ForgotPasswordViewModel : BaseApplicationMvxViewModel<IdNavigationData>
    {
        private readonly IRestService _restService;
        private readonly IAppInfo     _appInfo;

        public ForgotPasswordViewModel(IRestService restService, IAppInfo appInfo)
        {
            _restService = restService;
            _appInfo     = appInfo;
        }

        #region Properties

        public string VersionNumber => "v" + _appInfo.ApplicationVersion;

        private string _userName;

        public string Username
        {
            get => _userName;
            set
            {
                // CanRequest is derived from Username, so its change notification is raised only
                // when SetProperty reports an actual change.
                if (SetProperty(ref _userName, value))
                    RaisePropertyChanged(nameof(CanRequest));
            }
        }

        #endregion

        #region Maintanance methods

        private string _userNameWorkaroundField;

        public override void Prepare(IdNavigationData parameter)
        {
            _userNameWorkaroundField = parameter.Id;
            base.Prepare(parameter);
        }

        public override Task Load()
        {
            Username = _userNameWorkaroundField;
            return base.Load();
        }

        #endregion

        public bool CanRequest => !String.IsNullOrWhiteSpace(Username);

        /// <summary>
        /// The builder receives this view model along with the REST service.
        /// </summary>
        public MvxCommand SendRequest => new ForgotPasswordCommandBuilder(this, _restService).BuildCommand();
        public MvxCommand CloseView => new MvxExceptionGuardedCommand(() => Close());
    }
}
