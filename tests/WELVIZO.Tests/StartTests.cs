/*
 * Two start-up checks, each against a fresh AppSession. One signs in, waits for the main screen's
 * tickets menu item, restarts and expects MainActivity on top. The other sends a wrong password
 * and expects the invalid-login alert while LoginActivity stays on top.
 */
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using WELVIZO.Example;
using Xunit;

namespace WELVIZO.Tests
{
    public class StartTests
    {
        [Fact]
        public async Task SignInReachesMainAndTheNextStartGoesStraightThere()
        {
            await using var app = await AppSession.Start();
            await app.SignIn();
            await app.WaitFor(() => Screen.Describe(app.Host).Contains("navigation_item_tickets"));

            // No sign-in follows this restart, so the wait below can only pass if the app reaches
            // MainActivity by itself.
            app.Restart();
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "MainActivity");
        }

        [Fact]
        public async Task AWrongPasswordShowsTheLoginErrorAndStaysOnLogin()
        {
            await using var app = await AppSession.Start();
            await app.WaitFor(() => app.Host.Top?.GetType().Name == "LoginActivity");
            app.Type("loginUsername", "operator");
            app.Type("loginPassword", "wrong");
            app.Tap("loginSignIn");

            await app.WaitFor(() => Dialog.Showing.OfType<AlertDialog>().Any(x => x.Message == WELVIZO.Resources.UserInterface.Login_InvalidLoginOrPassword));
            Assert.Equal("LoginActivity", app.Host.Top.GetType().Name);
        }
    }
}
