// Stand-in server for WELVIZO: dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080 [--data path]
using System;
using System.Threading.Tasks;

namespace WELVIZO.StubServer
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var url = "http://127.0.0.1:5080";
            string dataFile = null;
            for (var i = 0; i < args.Length; i++)
            {
                var (name, value) = args[i].Contains('=') ? (args[i].Split('=', 2)[0], args[i].Split('=', 2)[1]) : (args[i], i + 1 < args.Length ? args[++i] : null);
                if (name == "--urls")
                {
                    // Only the first address of a semicolon-separated --urls list is used, unlike
                    // ASP.NET Core's own --urls, which listens on every address listed.
                    url = value.Split(';')[0];
                }
                else if (name == "--data")
                {
                    dataFile = value;
                }
            }

            await using (var server = await StubServerHost.StartAsync(url, dataFile))
            {
                Console.WriteLine("WELVIZO stand-in server listening on " + server.BaseUrl + " (Ctrl+C stops it)");
                await server.WaitForShutdownAsync();
            }
        }
    }
}
