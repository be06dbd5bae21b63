/*
 * Picks the first screen at startup: it checks the login state on the thread pool, blocks until
 * that check finishes, then navigates to MainViewModel when logged in and to LoginViewModel
 * otherwise. Navigation runs synchronously inside an override that returns a Task, and any failure
 * is rethrown wrapped with a message.
 */
using System;
using System.Threading.Tasks;
using WELVIZO.Services.Authentication;
using WELVIZO.ViewModels;
using MvvmCross.Exceptions;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace WELVIZO.Configuration
{
    public class AppStart : MvxAppStart
    {
        private readonly IAuthenticationService _authenticationService;

        public AppStart(IMvxApplication application, IMvxNavigationService navigationService, IAuthenticationService authenticationService) : base(application, navigationService)
        {
            _authenticationService = authenticationService;
        }

        protected override Task NavigateToFirstViewModel(object hint = null)
        {
            try
            {
                // The completion source lets the synchronous code below wait for the async login
                // check; because the check runs under Task.Run, its await continues on a pool
                // thread rather than on the thread that is blocked waiting.
                var tcs = new TaskCompletionSource<bool>();
                Task.Run(async () =>
                     {
                         try
                         {
                             var isLoggedIn = await _authenticationService.IsLoggedIn();
                             tcs.SetResult(isLoggedIn);
                         }
                         catch (Exception e)
                         {
                             tcs.SetException(e);
                         }
                     });

                // If IsLoggedIn throws, the exception is set on the task and this wait rethrows it.
                if (tcs.Task.Result)
                {
                    // GetAwaiter().GetResult() blocks until navigation completes and rethrows the
                    // original exception, not an AggregateException.
                    NavigationService.Navigate<MainViewModel>().GetAwaiter().GetResult();
                }
                else
                {
                    NavigationService.Navigate<LoginViewModel>().GetAwaiter().GetResult();
                }

                // All work is already done at this point, so an already-completed task is
                // returned.
                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                // Failures from the login check arrive here as an AggregateException from
                // Task.Result; navigation failures arrive unwrapped.
                throw ex.MvxWrap("Problem navigating to Start ViewModel");
            }
        }
    }
}
