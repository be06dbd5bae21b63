using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using WELVIZO.Example;
using WELVIZO.StubServer;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WELVIZO.Tests
{
    /// <summary>
    /// The app started by the example's host against an in-process stand-in server, with its own
    /// storage folder; a user's actions on the screen and waits for what they lead to.
    /// </summary>
    public sealed class AppSession : IAsyncDisposable
    {
        private AppSession(StubServerHost server, string dataDirectory)
        {
            Server = server;
            DataDirectory = dataDirectory;
        }

        public StubServerHost Server { get; }

        public string DataDirectory { get; }

        public AndroidHost Host { get; private set; }

        public static async Task<AppSession> Start()
        {
            var server = await StubServerHost.StartAsync();
            Environment.SetEnvironmentVariable("WELVIZO_SERVER_URL", server.BaseUrl.ToString());
            var session = new AppSession(server, Path.Combine(Path.GetTempPath(), "welvizo-tests", Guid.NewGuid().ToString("N")));
            session.Restart();
            return session;
        }

        /// <summary>
        /// Starts the app again as a new process on the same device storage.
        /// </summary>
        public AppSession Restart()
        {
            foreach (var dialog in Dialog.Showing.ToList())
            {
                dialog.Dismiss();
            }

            Leave();
            Host = AndroidHost.Start(DataDirectory);
            return this;
        }

        public async Task<AppSession> SignIn(string username = "operator", string password = "secret")
        {
            await WaitFor(() => Host.Top?.GetType().Name == "LoginActivity");
            Type("loginUsername", username);
            Type("loginPassword", password);
            Tap("loginSignIn");
            await WaitFor(() => Host.Top?.GetType().Name == "MainActivity");
            return this;
        }

        public View Find(string name) => Screen.Find(Host, name);

        public void Type(string name, string text) => ((TextView)Find(name)).Text = text;

        public void Tap(string name) => Screen.Tap(Find(name));

        /// <summary>
        /// The room a wait gives a loaded machine: a wait ends as soon as its condition holds, so
        /// the room costs a passing test nothing. A wait for a timer adds the timer's period.
        /// </summary>
        public const int Room = 60000;

        /// <summary>
        /// Polls until the condition holds, or fails with what the screen shows.
        /// </summary>
        public async Task WaitFor(Func<bool> condition, int timeoutMilliseconds = Room)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            while (true)
            {
                try
                {
                    if (condition())
                    {
                        return;
                    }
                }
                catch (ArgumentException)
                {
                    // Not on the screen yet.
                }

                if (DateTime.UtcNow > deadline)
                {
                    Assert.Fail("Timed out waiting; the screen shows:\n" + Screen.Describe(Host));
                }

                await Task.Delay(50);
            }
        }

        // The app's process ends: it leaves the screen, so that its timed jobs stop and call no
        // later start's server.
        private void Leave()
        {
            if (Host?.Top != null && !Host.IsInBackground)
            {
                Host.MoveToBackground();
            }
        }

        public async ValueTask DisposeAsync()
        {
            Leave();
            await Server.DisposeAsync();
            try
            {
                Directory.Delete(DataDirectory, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
