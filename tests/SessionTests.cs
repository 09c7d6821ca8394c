using System.Linq;
using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 7, 8, 10 and 12: seek, touch, keyboard and the feedback subscription.</summary>
    [Collection("Apple TV")]
    public class SessionTests
    {
        private readonly AppleTvFixture fixture;

        public SessionTests(AppleTvFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance for each test, so every test starts with the module
            // ready and verified.
            fixture.Ready();
        }

        [Fact]
        public void SetPositionSeeksOnTheDurationScaleAndPausesTheTimer()
        {
            // The duration has to reach the module before the seek, because the position input is
            // scaled against it.
            fixture.Send("duration=200", "elapsed=20", "state=playing");
            fixture.WaitOutput("DURATION#", "200");
            var mark = fixture.Mark();
            fixture.Do("set SETPOSITION# 16384");
            fixture.WaitReceived(mark, "command=45 (SeekToPlaybackPosition) position=50.001");
            fixture.WaitOutput("ELAPSEDTIME#", "50");
            fixture.WaitOutput("NOWPLAYINGISPAUSED", "1");
            fixture.WaitOutput("POSITION#", "16384");
            // More than a second passes, and elapsed time is still 50, which shows the pause
            // stopped the timer from advancing.
            Thread.Sleep(1300);
            fixture.WaitOutput("ELAPSEDTIME#", "50");
        }

        [Fact]
        public void ATapSendsBeganSelectAndEnded()
        {
            var mark = fixture.Mark();
            fixture.Do("set GESTUREX# 1000", "set GESTUREY# 2000", "push GESTUREACTIVE", "release GESTUREACTIVE");
            // The select press and release fall between the began and ended touch phases.
            var lines = fixture.WaitReceived(mark, "device=9 x=1000 y=2000 phase=1", "page=0x01 usage=0x89 down=1",
                "page=0x01 usage=0x89 down=0", "x=1000 y=2000 phase=4");
            // A tap with no movement must send no phase=2 moves.
            Assert.DoesNotContain(lines, l => l.Contains("phase=2"));
        }

        [Fact]
        public void ADragSendsBeganSmoothedMovesAndEnded()
        {
            var mark = fixture.Mark();
            fixture.Do("set GESTUREX# 1000", "set GESTUREY# 1000", "push GESTUREACTIVE");
            fixture.WaitReceived(mark, "x=1000 y=1000 phase=1");
            fixture.Do("set GESTUREX# 3000");
            // The returned lines start at the mark, so the began phase is listed before the first
            // move.
            fixture.WaitReceived(mark, "phase=1", "x=3000 y=1000 phase=2");
            fixture.Do("release GESTUREACTIVE");
            var lines = fixture.WaitReceived(mark, "phase=1", "phase=2", "x=3000 y=1000 phase=4");
            // The moves are the 20-sample averages on the way from 1000 to 3000.
            Assert.Contains(lines, l => l.Contains("x=1100 y=1000 phase=2"));
            // A drag must not send the select press that a tap sends.
            Assert.DoesNotContain(lines, l => l.Contains("usage=0x89"));
        }

        [Fact]
        public void KeyboardInputsSendTextAndKeysAndItsFeedbackShows()
        {
            var mark = fixture.Mark();
            fixture.Do("set KEYBOARDTEXT$ hello world", "push KEYBOARDCLEAR", "release KEYBOARDCLEAR",
                "push KEYBOARDENTER", "release KEYBOARDENTER", "push KEYBOARDBACK", "release KEYBOARDBACK");
            // Clear sends empty text with the Clear action, and the key pairs follow the push
            // order: first ENTER's press and release, then BACK's.
            fixture.WaitReceived(mark, "text=\"hello world\" action=2 (Set)", "text=\"\" action=4 (Clear)",
                "page=0x07 usage=0x28 down=1", "page=0x07 usage=0x28 down=0", "page=0x07 usage=0x2A down=1", "page=0x07 usage=0x2A down=0");

            fixture.Send("keyboardtext=Search", "keyboard=begin");
            fixture.WaitOutput("KEYBOARDACTIVE", "1");
            fixture.WaitOutput("KEYBOARDFBTEXT$", "Search");
            fixture.Send("keyboard=end");
            fixture.WaitOutput("KEYBOARDACTIVE", "0");
        }

        [Fact]
        public void SubscriptionFlagsFollowTheInputAndAreResentAfterAReset()
        {
            var mark = fixture.Mark();
            fixture.Do("push SUBSCRIBETOFEEDBACK");
            // With SUBSCRIBETOFEEDBACK high, the flags are 1,1,0,1, and with it low they are
            // 0,0,0,1.
            fixture.WaitReceived(mark, "CLIENT_UPDATES_CONFIG flags=1,1,0,1");
            fixture.Do("push RESETCONNECTION", "release RESETCONNECTION");
            // The mark is reused, so the first subscription's flags line is listed before the
            // reconnection's verify and the flags resent after it.
            fixture.WaitReceived(mark, "flags=1,1,0,1", "M4, verified", "CLIENT_UPDATES_CONFIG flags=1,1,0,1");
            // The reset drops the connection, so the module must be verified again before the next
            // input.
            fixture.Ready();
            fixture.Do("release SUBSCRIBETOFEEDBACK");
            // The same mark still covers the earlier reset, so the new 0,0,0,1 flags come after
            // its verify and its 1,1,0,1 flags.
            fixture.WaitReceived(mark, "M4, verified", "flags=1,1,0,1", "CLIENT_UPDATES_CONFIG flags=0,0,0,1");
            // A fresh mark ensures the 0,0,0,1 flags checked next were sent after the second
            // reset, not before it.
            var resetMark = fixture.Mark();
            fixture.Do("push RESETCONNECTION", "release RESETCONNECTION");
            fixture.WaitReceived(resetMark, "M4, verified", "CLIENT_UPDATES_CONFIG flags=0,0,0,1");
            // The test leaves the module verified for the tests that follow.
            fixture.Ready();
        }
    }
}
