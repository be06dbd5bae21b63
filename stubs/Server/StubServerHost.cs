// Stand-in server for WELVIZO: starts the REST API and the chat socket on a loopback address.
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using WELVIZO.StubServer.Data;
using WELVIZO.StubServer.Http;
using WELVIZO.StubServer.Routes;
using WELVIZO.StubServer.Sockets;

namespace WELVIZO.StubServer
{
    // In-process use (tests): await using var server = await StubServerHost.StartAsync();
    // then point WELVIZO_SERVER_URL at server.BaseUrl and act on server.Store.
    public sealed class StubServerHost : IAsyncDisposable
    {
        private readonly WebApplication _app;

        private StubServerHost(WebApplication app, Store store, Uri baseUrl)
        {
            _app = app;
            Store = store;
            BaseUrl = baseUrl;
        }

        // The bound address, ending with '/' (port 0 in the start URL becomes the real port).
        public Uri BaseUrl { get; }

        public Store Store { get; }

        public static string DefaultDataFile => Path.Combine(AppContext.BaseDirectory, "seed.json");

        public static async Task<StubServerHost> StartAsync(string url = "http://127.0.0.1:0", string dataFile = null)
        {
            if (!new Uri(url).IsLoopback)
            {
                throw new ArgumentException("The stand-in server listens on loopback addresses only: " + url);
            }

            var store = Store.Load(dataFile ?? DefaultDataFile);
            var builder = WebApplication.CreateSlimBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.WebHost.UseUrls(url);
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            builder.Services.Configure<HostOptions>(x => x.ShutdownTimeout = TimeSpan.FromSeconds(3));
            var app = builder.Build();

            app.UseWebSockets();
            app.Use((context, next) => Api.Guard(context, next));
            app.Use((context, next) => Api.Authenticate(context, next, store));
            AuthRoutes.Map(app, store);
            OperatorRoutes.Map(app, store);
            Forms.Map(app, store);
            TicketRoutes.Map(app, store);
            CallbackRoutes.Map(app, store);
            FilterRoutes.Map(app, store);
            VisitorRoutes.Map(app, store);
            ChatRoutes.Map(app, store);
            ContentRoutes.Map(app, store);
            new PhoenixSocket(store).Map(app);

            await app.StartAsync();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new StubServerHost(app, store, new Uri(address.TrimEnd('/') + "/"));
        }

        public Task WaitForShutdownAsync()
        {
            return _app.WaitForShutdownAsync();
        }

        public Task StopAsync()
        {
            return _app.StopAsync();
        }

        public async ValueTask DisposeAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
        }
    }
}
