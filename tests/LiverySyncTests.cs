/*
 * Runs LiverySync's Main against the shared sample server: it writes a profile pointing at that
 * server into a temp file, captures console output and checks the printed version reply.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SELLAVEX.ACC.LiverySync;
using Xunit;

namespace SELLAVEX.Tests
{
    [Collection("server")]
    public class LiverySyncTests
    {
        private readonly LiveryServerFixture _server;

        public LiverySyncTests(LiveryServerFixture server)
        {
            _server = server;
        }

        [Fact]
        public async Task Version_prints_the_reply_parsed_into_AppVersion()
        {
            var profile = Path.GetTempFileName();
            File.WriteAllText(profile, JsonConvert.SerializeObject(new SELLAVEX_Profile { sellavex_url = _server.Url }));
            var output = new StringWriter();
            var stdout = Console.Out;
            // Console.SetOut is process-wide, so the original writer is restored in finally even
            // when Main throws.
            Console.SetOut(output);
            try
            {
                Assert.Equal(0, await Program.Main(new[] { profile, "version" }));
            }
            finally
            {
                Console.SetOut(stdout);
                File.Delete(profile);
            }

            // Main prints the reply as one indented JSON object, so the whole captured output
            // parses back into an AppVersion.
            Assert.Equal("http://localhost:5080/help", JsonConvert.DeserializeObject<AppVersion>(output.ToString()).help_url);
        }
    }
}
