using System.Linq;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 3, 4, 5, 6, 9 and 11: each input reaches the Apple TV stand-in as the right message.</summary>
    [Collection("Apple TV")]
    public class CommandTests
    {
        private readonly AppleTvFixture fixture;

        public CommandTests(AppleTvFixture fixture)
        {
            this.fixture = fixture;
            fixture.Ready();
        }

        [Fact]
        public void NavigationHoldSendsOnePressAndReleasesOnlyWhenTheInputDrops()
        {
            var usages = new[] { ("NAVUP", "0x8C"), ("NAVDOWN", "0x8D"), ("NAVLEFT", "0x8B"), ("NAVRIGHT", "0x8A"), ("NAVSELECT", "0x89") };
            foreach (var (input, usage) in usages)
            {
                var mark = fixture.Mark();
                fixture.Do("push " + input);
                fixture.WaitReceived(mark, "page=0x01 usage=" + usage + " down=1");
                // Holding for 400 ms and then finding only one message shows that a held input
                // sends no repeats.
                Thread.Sleep(400);
                Assert.Single(fixture.ReceivedSince(mark));
                fixture.Do("release " + input);
                fixture.WaitReceived(mark, "down=1", "page=0x01 usage=" + usage + " down=0");
                Thread.Sleep(100);
                // Each input must produce exactly two messages: the press when it is pushed, and
                // the release only when the input drops.
                Assert.Equal(2, fixture.ReceivedSince(mark).Count);
            }
        }

        [Fact]
        public void MenusSendAPressAndRelease()
        {
            var mark = fixture.Mark();
            fixture.Do("push NAVMENU", "release NAVMENU");
            fixture.WaitReceived(mark, "page=0x01 usage=0x86 down=1", "page=0x01 usage=0x86 down=0");
            fixture.Do("push NAVTOPMENU", "release NAVTOPMENU");
            // Top menu is the one menu that goes out on page 0x0C rather than 0x01.
            fixture.WaitReceived(mark, "page=0x0C usage=0x60 down=1", "page=0x0C usage=0x60 down=0");
            fixture.Do("push NAVCONTEXTMENU", "release NAVCONTEXTMENU");
            fixture.WaitReceived(mark, "page=0x01 usage=0x84 down=1", "page=0x01 usage=0x84 down=0");
        }

        [Fact]
        public void TransportInputsSendTheirCommands()
        {
            var mark = fixture.Mark();
            fixture.Do("push PLAYPAUSE", "release PLAYPAUSE", "push PLAY", "release PLAY", "push PAUSE", "release PAUSE",
                "push STOP", "release STOP", "push NEXT", "release NEXT", "push PREVIOUS", "release PREVIOUS");
            var lines = fixture.WaitReceived(mark, "command=3 (TogglePlayPause)", "command=1 (Play)", "command=2 (Pause)",
                "command=4 (Stop)", "command=5 (NextTrack)", "command=6 (PreviousTrack)");
            // Releases add no commands, so six pushes must give exactly six SEND_COMMAND lines.
            Assert.Equal(6, lines.Count(l => l.Contains("SEND_COMMAND")));
        }

        [Fact]
        public void ScanBeginsOnPushAndEndsOnRelease()
        {
            var mark = fixture.Mark();
            fixture.Do("push REWIND");
            fixture.WaitReceived(mark, "command=11 (BeginRewind)");
            fixture.Do("release REWIND", "push FORWARD");
            // Listing command=11 first anchors the order, so EndRewind must come after BeginRewind
            // and before BeginFastForward.
            fixture.WaitReceived(mark, "command=11", "command=12 (EndRewind)", "command=9 (BeginFastForward)");
            fixture.Do("release FORWARD");
            fixture.WaitReceived(mark, "command=9", "command=10 (EndFastForward)");
        }

        [Fact]
        public void GenericHidSendsThePageAndKeyDownAndUp()
        {
            var mark = fixture.Mark();
            // Decimal 12 and 233 are 0x0C and 0xE9, the page and usage expected in the log below.
            fixture.Do("set HID_PAGE# 12", "set HID_KEY# 233", "push HID_PRESS_RELEASE");
            fixture.WaitReceived(mark, "page=0x0C usage=0xE9 down=1");
            fixture.Do("release HID_PRESS_RELEASE");
            fixture.WaitReceived(mark, "down=1", "page=0x0C usage=0xE9 down=0");
        }

        [Fact]
        public void TypeToSiriPressesTheSiriButton()
        {
            var mark = fixture.Mark();
            fixture.Do("push OPENTYPETOSIRI", "release OPENTYPETOSIRI");
            fixture.WaitReceived(mark, "page=0x0C usage=0x04 down=1", "page=0x0C usage=0x04 down=0");
        }
    }
}
