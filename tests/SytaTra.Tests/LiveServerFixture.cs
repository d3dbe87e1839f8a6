/*
 * Runs one server per xUnit collection: LiveServerFixture starts it before the collection's tests
 * and disposes the client and app after them. LiveServerTests gives each test the shared client, a
 * fresh token, the known course guids and StatusOf. Every test in the collection therefore runs
 * against the same server and its stored data.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using LiveServer;
using Microsoft.AspNetCore.Builder;
using SytaTra.Clients;
using Xunit;

namespace SytaTra.Tests
{
    /// <summary>
    /// Starts the stand-in server in-process on a free loopback port; both base addresses point at it.
    /// </summary>
    [CollectionDefinition(Name)]
    public sealed class LiveServerFixture : IAsyncLifetime, ICollectionFixture<LiveServerFixture>
    {
        public const string Name = "LiveServer";
        private WebApplication _app;

        public ZALRELORLiveClient Client { get; private set; }

        public async Task InitializeAsync()
        {
            // Port 0 lets the OS pick a free port, and Warning level keeps request logs out of the
            // test output.
            _app = LiveServerApp.Build(new[] { "--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning" });
            await _app.StartAsync();
            // The real address is known only after StartAsync. The trailing slash makes relative
            // request paths resolve below it instead of replacing its last segment.
            var address = new Uri(_app.Urls.First() + "/");
            Client = new ZALRELORLiveClient(address, address);
        }

        public async Task DisposeAsync()
        {
            Client.Dispose();
            await _app.DisposeAsync();
        }
    }

    [Collection(LiveServerFixture.Name)]
    public abstract class LiveServerTests
    {
        /// <summary>
        /// Fixed course ids that the course tests expect the server to list as its free and its
        /// licensed course.
        /// </summary>
        protected static readonly Guid FreeCourse = Guid.Parse("c0000000-0000-0000-0000-000000000001");
        protected static readonly Guid LicensedCourse = Guid.Parse("c0000000-0000-0000-0000-000000000002");

        protected LiveServerTests(LiveServerFixture server)
        {
            Client = server.Client;
        }

        protected ZALRELORLiveClient Client { get; }

        /// <summary>A new user for each test.</summary>
        protected Guid Token { get; } = Guid.NewGuid();

        /// <summary>
        /// Fails the test unless the call throws HttpRequestException, and returns that exception's
        /// StatusCode, which may be null.
        /// </summary>
        protected static async Task<HttpStatusCode?> StatusOf(Func<Task> call)
        {
            return (await Assert.ThrowsAsync<HttpRequestException>(call)).StatusCode;
        }
    }
}
