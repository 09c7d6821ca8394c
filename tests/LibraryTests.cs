using System;
using garbevo;
using Xunit;

namespace Tests
{
    /// <summary>The library's own path: discovery, connect, pair-verify and one command.</summary>
    [Collection("Apple TV")]
    public class LibraryTests
    {
        private readonly AppleTvFixture fixture;

        public LibraryTests(AppleTvFixture fixture)
        {
            this.fixture = fixture;
        }

        /// <summary>
        /// Every argument except the seed comes from the manager or the discovered device, so the
        /// two tests differ only in the key the client signs with.
        /// </summary>
        private MediaRemoteClient Client(AppleTvDevice device, byte[] seed)
        {
            return new MediaRemoteClient(AppleTvManager.GetSystemGuid(), seed, device.PairingId, device.PublicKey,
                AppleTvManager.GetProcessorSerial(), device.DeviceName, device.LicenceKey, false);
        }

        [Fact]
        public void DiscoversPairsAndSendsACommand()
        {
            AppleTvManager.Initialise();
            var device = AppleTvManager.FindDevice(AppleTvFixture.Name);
            // Discovery fills in the address in the background, so the test polls for up to ten
            // seconds before connecting.
            AppleTvFixture.WaitFor(() => device.Address != null, 10000);
            Assert.Equal(fixture.AppleTv.Port, device.Port);
            using (var client = Client(device, AppleTvManager.GetPrivateKey()))
            {
                var mark = fixture.Mark();
                client.Connect(device.Address, device.Port);
                AppleTvFixture.WaitFor(client.IsPaired, 10000);
                Assert.Equal(fixture.AppleTv.UniqueId, client.GetRemoteIdentifier());
                client.SendControlCommand(ControlMessage.KeyCode.Stop);
                fixture.WaitReceived(mark, "M4, verified", "recv SEND_COMMAND command=4 (Stop)");
            }
        }

        [Fact]
        public void AWrongControllerKeyIsRefusedAndLeavesTheClientUnpaired()
        {
            AppleTvManager.Initialise();
            var device = AppleTvManager.FindDevice(AppleTvFixture.Name);
            AppleTvFixture.WaitFor(() => device.Address != null, 10000);
            var wrongSeed = new byte[32];
            System.Security.Cryptography.RandomNumberGenerator.Fill(wrongSeed);
            using (var client = Client(device, wrongSeed))
            {
                var mark = fixture.Mark();
                client.Connect(device.Address, device.Port);
                fixture.WaitReceived(mark, "refused: the controller signature does not verify");
                System.Threading.Thread.Sleep(300);
                Assert.False(client.IsPaired());
            }
        }
    }
}
