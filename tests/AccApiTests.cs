/*
 * Integration tests for AccApi against the shared sample server and, in two tests, against a
 * one-route server or an unused port. Each test calls one client method and checks either the
 * parsed reply or how errors are reported. Read is the path for successful replies.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using SELLAVEX.Acc.Core.Api;
using SELLAVEX.Acc.Core.Api.Models;
using Xunit;

namespace SELLAVEX.Tests
{
    /// <summary>
    /// Joining the server collection gives this class the one shared fixture, so the sample server
    /// starts once for all its tests.
    /// </summary>
    [Collection("server")]
    public class AccApiTests
    {
        private readonly IAccApi _api;

        public AccApiTests(LiveryServerFixture server)
        {
            _api = new AccApi().Initialize(server.Url);
        }

        /// <summary>
        /// Fails the test on any error before parsing the raw body text into T.
        /// </summary>
        private static T Read<T>(AccApiResponse<T> response)
        {
            Assert.False(response.HasErrors);
            return JsonConvert.DeserializeObject<T>(response.ResponseContent);
        }

        [Fact]
        public async Task GetRaces_lists_the_collections()
        {
            var races = Read(await _api.GetRaces());

            // The expected order is the order in the sample file, since the server copies the
            // collections array unchanged.
            Assert.Equal(new[] { "GT3-2026", "GT4-2026" }, Array.ConvertAll(races.Collection, c => c.collection_id));
            Assert.Equal("GT4 Endurance 2026", races.Collection[1].collection_name);
        }

        [Fact]
        public async Task GetVersion_reads_the_app_version()
        {
            var version = Read(await _api.GetVersion());

            Assert.Equal("1.4.2", version.version);
            Assert.EndsWith("LiverySync-1.4.2.zip", version.download_path);
        }

        [Fact]
        public async Task GetCollection_lists_that_collections_liveries()
        {
            var list = Read(await _api.GetCollection("GT3-2026"));

            Assert.Equal(new[] { "RS#17", "BLUE-22" }, list.liveries.ConvertAll(l => l.livery_guid));
            Assert.Equal("1024", list.liveries[1].key_file_size);
        }

        [Fact]
        public async Task GetLivery_escapes_a_hash_in_the_livery_id()
        {
            // A '#' sent unescaped would start a URL fragment and never reach the server, so this
            // livery is found only when the id is escaped.
            var livery = Read(await _api.GetLivery("GT3-2026", "RS#17"));

            Assert.Equal("Red Storm #17", livery.livery_name);
            Assert.Equal("rs17.key", livery.key_file);
        }

        [Fact]
        public async Task CheckPinCode_finds_the_livery_with_that_pin()
        {
            var pin = Read(await _api.CheckPinCode("GT3-2026", "4711"));

            Assert.Equal("Red Storm #17", pin.livery_name);
            Assert.Equal("4711", pin.livery_pin);
        }

        [Fact]
        public async Task A_json_error_reply_gives_the_servers_message_as_a_warning()
        {
            // NOPE is not a collection, so the server answers 404 with a JSON body holding only a
            // message field.
            var response = await _api.GetCollection("NOPE");

            var error = Assert.Single(response.Errors);
            Assert.Equal("warning", error.Code);
            Assert.Equal("Collection NOPE not found.", error.Message);
        }

        [Fact]
        public async Task A_failed_json_reply_without_a_message_still_has_an_error()
        {
            // Port 0 lets the OS pick a free port; the address actually bound is read back from
            // app.Urls after the start.
            var app = WebApplication.Create();
            app.Urls.Add("http://127.0.0.1:0");
            app.MapGet("/api/v1/accraces", () => Results.Json(new { error = "database down" }, statusCode: 500));
            await app.StartAsync();

            var response = await new AccApi().Initialize(app.Urls.First()).GetRaces();
            // Stopping before the asserts means a failing assert cannot leave this server running.
            await app.StopAsync();

            // With no message field in the body, the expected code is the status name and
            // ErrorString is the raw body.
            Assert.Equal("InternalServerError", Assert.Single(response.Errors).Code);
            Assert.Equal("{\"error\":\"database down\"}", response.ErrorString);
        }

        [Fact]
        public async Task A_reply_that_is_not_json_gives_one_error_with_the_raw_body()
        {
            // The expected ErrorString is the plain-text body of the server's fallback page, which
            // is not JSON.
            var response = await _api.GetCollection("a/b/c");

            Assert.Single(response.Errors);
            Assert.Equal("Not Found", response.ErrorString);
        }

        [Fact]
        public async Task An_unreachable_server_throws_AccApiException_with_the_transport_error()
        {
            // Binding port 0 and stopping at once yields a port with nothing listening, so the
            // connection itself fails.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();

            var api = new AccApi().Initialize($"http://127.0.0.1:{port}");

            var e = await Assert.ThrowsAsync<AccApiException>(() => api.GetRaces());
            Assert.NotNull(e.InnerException);
        }

        [Fact]
        public void Initialize_without_a_url_names_the_url_parameter()
        {
            // An empty string is rejected the same way as null.
            Assert.Equal("url", Assert.Throws<ArgumentNullException>(() => new AccApi().Initialize("")).ParamName);
            Assert.Equal("url", Assert.Throws<ArgumentNullException>(() => new AccApi().Initialize(null)).ParamName);
        }

        [Fact]
        public void Serialize_leaves_null_members_out()
        {
            Assert.Equal("{\"Code\":\"warning\"}", NewtonsoftJsonSerializer.Default.Serialize(new AccError { Code = "warning" }));
        }
    }
}
