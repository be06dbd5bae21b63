/*
 * Backs the sign-in screen. Prepare records whether the screen was reached from a logout. Load
 * clears the navigation stack and pre-fills the user name from storage. The user name and password
 * setters keep CanSignIn current. The sign-in command is built by SignInCommandBuilder from this
 * view model and the storage service, and the forgot-password command passes the typed user name
 * to the next screen.
 */
using System;
using System.Threading.Tasks;
using WELVIZO.Commands;
using WELVIZO.Commands.Login;
using WELVIZO.Hints;
using WELVIZO.Model.Navigation;
using WELVIZO.Model.Utilities;
using WELVIZO.PlatformSpecific;
using WELVIZO.Services;
using WELVIZO.Services.Authentication;
using WELVIZO.Services.Exceptions.SpecificHandlers;
using WELVIZO.Services.Storage;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels
{
    public class LoginViewModel : BaseApplicationMvxViewModel<WrappedValueType<bool>>
    {
        private readonly IAppInfo _appInfo;
        private readonly IUrlDisplayService _urlDisplayService;
        private readonly IStorageService _storageService;
        private string _userName;
        private string _password;

        public IAuthenticationService AuthenticationService { get; }
        public bool FromLogout { get; set; }

        public LoginViewModel(IAuthenticationService authenticationService, IAppInfo appInfo, IUrlDisplayService urlDisplayService, 
            IStorageService storageService)
        {
            _appInfo = appInfo;
            _urlDisplayService = urlDisplayService;
            _storageService = storageService;
            AuthenticationService = authenticationService;
        }

        public override void Prepare(WrappedValueType<bool> parameter)
        {
            // A null parameter gives false, so a plain navigation counts as not coming from a
            // logout.
            FromLogout = parameter?.Value ?? false;
            base.Prepare(parameter);
        }

        public string VersionNumber => $"v{_appInfo.ApplicationVersion}";

        public string Username
        {
            get => _userName;
            set
            {
                // SetProperty returns true only when the value really changed, so CanSignIn is
                // re-announced only then; without this call the bound sign-in state would not
                // follow typing.
                if (SetProperty(ref _userName, value))
                    RaisePropertyChanged(nameof(CanSignIn));
            }
        }

        public string Password
        {
            get => _password;
            set
            {
                if (SetProperty(ref _password, value))
                    RaisePropertyChanged(nameof(CanSignIn));
            }
        }

        public override async Task Load()
        {
            // Sets the flag on RefitApiExceptionHandler back to false before anything else loads,
            // then clears the back stack so the login screen becomes the navigation root.
            RefitApiExceptionHandler.IsHandlingUnauthorized = false;
            await PresentationChange(new ClearNavigationStackHint());

            // Pre-fills the name stored under SettingsConstants.LoginKey; going through the setter
            // also raises CanSignIn.
            Username = await _storageService.SafeGet<string>(SettingsConstants.LoginKey);
            await base.Load();
        }

        /// <summary>
        /// Both fields need at least one non-whitespace character; for example, a user name of "  "
        /// keeps this false whatever the password is.
        /// </summary>
        public bool CanSignIn => !String.IsNullOrWhiteSpace(Username) &&
                                 !String.IsNullOrWhiteSpace(Password);

        /// <summary>
        /// A new command is built on each read, wired to this view model and the storage service.
        /// </summary>
        public MvxCommand SignIn => new SignInCommandBuilder(this, _storageService).BuildCommand();

        /// <summary>
        /// The current Username is passed along, so the forgot-password screen can start from what
        /// was typed here.
        /// </summary>
        public MvxCommand OpenForgotPassword => new MvxExceptionGuardedCommand(() => ShowViewModel<ForgotPasswordViewModel, IdNavigationData>(new IdNavigationData(Username)));
    }
}
