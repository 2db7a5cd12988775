// Starts the stand-in of the dealer's REST API (stubs/ApiServer) in-process on a free 127.0.0.1 port and points the app at it.
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace DorraLio.Tests
{
    /// <summary>One server for every test class of the "ApiServer" collection; App.APIURL and App.site_url follow it.</summary>
    public sealed class ApiServerFixture : IAsyncLifetime
    {
        WebApplication app;

        /// <summary>The server's address, "http://127.0.0.1:PORT" (no trailing slash).</summary>
        public string BaseUrl { get; private set; }

        public async Task InitializeAsync()
        {
            // Port 0 lets the system pick a free port, so the real address is only known from
            // app.Urls once StartAsync has bound it.
            app = DorraLio.ApiServer.Server.Build(new[] { "--urls", "http://127.0.0.1:0" });
            await app.StartAsync();
            BaseUrl = app.Urls.First().TrimEnd('/');
            // xUnit builds the collection fixture before any test class of the collection, so
            // these variables are in place before any test starts the app.
            Environment.SetEnvironmentVariable("DORRALIO_API_URL", BaseUrl);
            Environment.SetEnvironmentVariable("DORRALIO_SITE_URL", BaseUrl);
        }

        public async Task DisposeAsync()
        {
            await app.StopAsync();
            await app.DisposeAsync();
        }
    }

    /// <summary>Put [Collection(ApiServerCollection.Name)] on a test class and take an ApiServerFixture in its constructor.</summary>
    [CollectionDefinition(Name)]
    public sealed class ApiServerCollection : ICollectionFixture<ApiServerFixture>
    {
        public const string Name = "ApiServer";
    }
}
