using System.Linq;
using System.Threading.Tasks;
using LiveryServer;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace SELLAVEX.Tests
{
    /// <summary>
    /// Runs the stand-in livery server in-process on a free loopback port with the shipped sample.
    /// </summary>
    public class LiveryServerFixture : IAsyncLifetime
    {
        private readonly WebApplication _app = LiveryServerApp.Create("http://127.0.0.1:0", LiveryServerApp.SamplePath);

        public string Url => _app.Urls.First();

        public Task InitializeAsync() => _app.StartAsync();

        public Task DisposeAsync() => _app.StopAsync();
    }

    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<LiveryServerFixture>
    {
    }
}
