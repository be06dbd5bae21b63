/*
 * Builds the tab bar "more" menu with profile, feedback and sign-out entries. Sign-out uses a
 * command built by SignOutCommandBuilder from the injected authentication service and this view
 * model. Feedback navigates to FeedbackViewModel.
 */
using System.Collections.Generic;
using WELVIZO.Commands;
using WELVIZO.Commands.Login;
using WELVIZO.Messenging.Messages.Chat;
using WELVIZO.Resources;
using WELVIZO.Services.Authentication;
using static WELVIZO.Services.ServicesLocation;
using WELVIZO.ViewModels.Base;
using MvvmCross.Commands;

namespace WELVIZO.ViewModels.Menu.Chat
{
    public class TabMoreMenuViewModel : BaseMenuViewModel
    {
        private readonly IAuthenticationService _authService;

        public TabMoreMenuViewModel(IAuthenticationService authService)
        {
            _authService = authService;
        }

        public override IEnumerable<MenuItemViewModel> GetMenuItems()
        {
            yield return new MenuItemViewModel(UserInterface.More_Profile, OperatorListCommand);
            yield return new MenuItemViewModel(UserInterface.More_Feedback, FeedbackCommand);
            yield return new MenuItemViewModel(UserInterface.More_SignOut, SignOutCommand);
        }

        /// <summary>
        /// The builder runs on every read, producing a fresh sign-out command each time the
        /// property is accessed.
        /// </summary>
        public MvxCommand SignOutCommand =>
            new SignOutCommandBuilder<string>(_authService, this).BuildCommand();

        /// <summary>
        /// The navigation is wrapped in MvxExceptionGuardedCommand, like the other commands of
        /// these menus.
        /// </summary>
        public MvxCommand FeedbackCommand =>
            new MvxExceptionGuardedCommand(() => this.ShowViewModel<FeedbackViewModel>());
    }
}
