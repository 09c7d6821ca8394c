using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using AppleTvStandIn;
using SimplProgram;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 1 and 2: start-up and reset, through the module in the example's host.</summary>
    [Collection("Apple TV")]
    public class StartUpTests
    {
        private readonly AppleTvFixture fixture;

        public StartUpTests(AppleTvFixture fixture)
        {
            this.fixture = fixture;
        }

        [Fact]
        public void StartUpLoadsConfigChecksLicenceAndVerifies()
        {
            fixture.Ready();
            Assert.Equal("1", fixture.Output("CONFIGLOADED"));
            Assert.Equal("0", fixture.Output("LICENCEOK"));
            Assert.Equal("2", fixture.Output("CONNECTED_STATUS#"));
            Assert.Equal("1", fixture.Output("CONNECTED_FB"));
            // SUBSCRIBETOFEEDBACK is low at start, so the first client-updates flags are 0,0,0,1.
            Assert.True(AppleTvFixture.InOrder(fixture.ReceivedSince(0), new[] { "recv DEVICE_INFO", "M2", "M4, verified", "SET_CONNECTION_STATE state=2", "CLIENT_UPDATES_CONFIG flags=0,0,0,1", "REGISTER_HID_DEVICE" }));
        }

        [Fact]
        public void ResetConnectionReconnectsAndVerifiesAgain()
        {
            fixture.Ready();
            var mark = fixture.Mark();
            var outputs = fixture.OutputMark();
            fixture.Do("push RESETCONNECTION", "release RESETCONNECTION");
            fixture.WaitReceived(mark, "connection from a controller", "recv DEVICE_INFO", "M4, verified");
            // VERIFIED must go low and then high again after the mark, which shows the reset
            // really dropped and re-verified the session.
            AppleTvFixture.WaitFor(() => AppleTvFixture.InOrder(fixture.OutputsSince(outputs), new[] { "VERIFIED = 0", "VERIFIED = 1" }), 10000);
        }

        [Fact]
        public void ARestartedAppleTvKeepsItsIdentitySoTheModuleVerifiesAgain()
        {
            fixture.Ready();
            var outputs = fixture.OutputMark();
            fixture.RestartAppleTv();
            AppleTvFixture.WaitFor(() => AppleTvFixture.InOrder(fixture.OutputsSince(outputs), new[] { "VERIFIED = 0", "VERIFIED = 1" }), 30000, "verified again");
            var mark = fixture.Mark();
            fixture.Do("push NAVUP", "release NAVUP");
            fixture.WaitReceived(mark, "usage=0x8C down=1", "usage=0x8C down=0");
        }

        [Fact]
        public void AnUnknownAppleTvNameIsLoggedAndLeavesTheOutputsAtZero()
        {
            // A separate host with a name matching no Apple TV, started on its own, outside the
            // shared fixture.
            var host = new SimplHost("Nowhere");
            host.Start();
            Assert.Equal("0", host.Outputs["CONFIGLOADED"]);
            Assert.Equal("0", host.Outputs["LICENCEOK"]);
        }

        /// <summary>Runs the example as a user does, until its output holds every expected text.</summary>
        private static void RunExample(string nvram, string input, params string[] expected)
        {
            var start = new ProcessStartInfo("dotnet", "\"" + typeof(SimplHost).Assembly.Location + "\" \"Living Room\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            // Each run gets its own NVRAM folder, so the config it finds, or does not find,
            // depends only on that test.
            start.Environment["CRESTRON_NVRAM_DIR"] = nvram;
            start.Environment["CRESTRON_MDNS_ADDRESS"] = "127.0.0.252";
            var output = new StringBuilder();
            using (var process = Process.Start(start))
            {
                // Output lines arrive on another thread while WaitFor reads the buffer, so both
                // sides lock it.
                process.OutputDataReceived += (sender, e) => { lock (output) { output.AppendLine(e.Data); } };
                process.BeginOutputReadLine();
                process.StandardInput.Write(input);
                AppleTvFixture.WaitFor(() => { lock (output) { return expected.All(output.ToString().Contains); } }, 20000, string.Join(", ", expected));
                // Closing input must end the example; the test fails if it is still running ten
                // seconds later.
                process.StandardInput.Close();
                Assert.True(process.WaitForExit(10000));
            }
        }

        [Fact]
        public void AMissingConfigIsLoggedAndLeavesTheOutputsAtZero()
        {
            // A new, empty folder holds no atvconfig.json, so loading fails, and a later push
            // finds no client to send through.
            RunExample(Path.Combine(Path.GetTempPath(), "atv-empty-" + System.Guid.NewGuid().ToString("N")), "push NAVUP\nrelease NAVUP\n",
                "'atvconfig.json' file does not exist", "CONFIGLOADED = 0", "LICENCEOK = 0", "No Apple TV client");
        }

        [Fact]
        public void APushBeforeTheAppleTvIsFoundLogsThatItCannotSend()
        {
            var nvram = Path.Combine(Path.GetTempPath(), "atv-unfound-" + System.Guid.NewGuid().ToString("N"));
            var config = Path.Combine(nvram, "Zenvatix");
            Directory.CreateDirectory(config);
            File.Copy(Path.Combine(Crestron.SimplSharp.StandInSettings.NvramFolder, "Zenvatix", "atvconfig.json"), Path.Combine(config, "atvconfig.json"));
            // The input also mixes in a malformed line and a non-numeric position, so the
            // example's input-error messages are checked as well.
            RunExample(nvram, "push NAVUP\nrelease NAVUP\npush PLAY\nbad line\nset SETPOSITION# x\n", "CONFIGLOADED = 1",
                "We can't send a nav command until the Apple TV has advertised", "We can't send a nav (release) command",
                "We can't send a control command until the Apple TV has advertised", "error: expected push", "error: SETPOSITION# does not take that");
        }
    }
}
