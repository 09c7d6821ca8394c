using System.Threading;
using Xunit;

namespace Tests
{
    /// <summary>Jobs 13 and 14: what the Apple TV reports comes out on the module's outputs.</summary>
    [Collection("Apple TV")]
    public class FeedbackTests
    {
        private readonly AppleTvFixture fixture;

        public FeedbackTests(AppleTvFixture fixture)
        {
            this.fixture = fixture;
            // Waits for pairing again, since the shared module may still be reconnecting after an
            // earlier test.
            fixture.Ready();
        }

        [Fact]
        public void NowPlayingReachesTheOutputsAndElapsedTimeTicksWhilePlaying()
        {
            fixture.Send("title=Blue Train", "artist=John Coltrane", "album=Blue Train", "radio=Jazz FM",
                "artwork=http://127.0.0.1/art.jpg", "media=audio", "duration=600", "elapsed=300", "state=playing");
            fixture.WaitOutput("TITLE$", "Blue Train");
            fixture.WaitOutput("NOWPLAYINGISPLAYING", "1");
            fixture.WaitOutput("ARTIST$", "John Coltrane");
            fixture.WaitOutput("ALBUM$", "Blue Train");
            fixture.WaitOutput("RADIOSTATION$", "Jazz FM");
            fixture.WaitOutput("ARTWORKURL$", "http://127.0.0.1/art.jpg");
            fixture.WaitOutput("DURATION#", "600");
            fixture.WaitOutput("NOWPLAYINGISPAUSED", "0");
            fixture.WaitOutput("CONTENTISAUDIO", "1");
            fixture.WaitOutput("CONTENTISVIDEO", "0");
            // While playing, the module advances elapsed time on its own; the test reads the
            // current value and waits for it to gain two seconds.
            var elapsed = int.Parse(fixture.Output("ELAPSEDTIME#"));
            fixture.WaitOutput("ELAPSEDTIME#", (elapsed + 2).ToString());
            // Position is elapsed time scaled to 0..65535 over the duration. At 302 of 600
            // seconds, 302 * 65535 / 600 = 32985, and one step of slack either side allows for
            // rounding and timing.
            Assert.InRange(int.Parse(fixture.Output("POSITION#")), (elapsed + 2) * 65535 / 600 - 1, (elapsed + 2) * 65535 / 600 + 1);

            fixture.Send("state=paused", "media=video");
            fixture.WaitOutput("NOWPLAYINGISPAUSED", "1");
            fixture.WaitOutput("CONTENTISVIDEO", "1");
            fixture.WaitOutput("NOWPLAYINGISPLAYING", "0");
            fixture.WaitOutput("CONTENTISAUDIO", "0");
            var paused = fixture.Output("ELAPSEDTIME#");
            // After 1.3 seconds, a paused item must still show the same elapsed time.
            Thread.Sleep(1300);
            Assert.Equal(paused, fixture.Output("ELAPSEDTIME#"));
        }

        [Fact]
        public void ElapsedTimeStopsAtTheDuration()
        {
            fixture.Send("title=Short", "duration=3", "elapsed=2", "state=playing");
            fixture.WaitOutput("DURATION#", "3");
            // Starting 2 seconds into a 3-second item, elapsed time reaches 3 and must stay there,
            // with position at the full scale of 65535.
            fixture.WaitOutput("ELAPSEDTIME#", "3");
            Thread.Sleep(1300);
            fixture.WaitOutput("ELAPSEDTIME#", "3");
            fixture.WaitOutput("POSITION#", "65535");
        }

        [Fact]
        public void PlayerAndClientSetTheClientIdAndRemovingThePlayerClearsTheItem()
        {
            // SendOnly is used here because Send would set its own marker client id and hide this
            // one.
            fixture.SendOnly("player=com.example.music");
            fixture.WaitOutput("CLIENTID$", "com.example.music");
            fixture.SendOnly("client=com.example.video");
            fixture.WaitOutput("CLIENTID$", "com.example.video");
            fixture.Send("title=Gone", "state=playing");
            fixture.WaitOutput("TITLE$", "Gone");
            // Removing a player sets the client id to the one named and empties the item: the text
            // outputs go blank and both play flags drop to 0.
            fixture.SendOnly("removeplayer=com.example.tv");
            fixture.WaitOutput("TITLE$", string.Empty);
            fixture.WaitOutput("CLIENTID$", "com.example.tv");
            fixture.WaitOutput("ARTIST$", string.Empty);
            fixture.WaitOutput("NOWPLAYINGISPLAYING", "0");
            fixture.WaitOutput("NOWPLAYINGISPAUSED", "0");
        }

        [Fact]
        public void AStateWithoutDurationOrElapsedTimeKeepsTheConnection()
        {
            var mark = fixture.Mark();
            // Empty duration and elapsed values must be accepted, after which DURATION# reads 0.
            fixture.Send("duration=", "elapsed=", "title=Live", "state=playing");
            fixture.WaitOutput("TITLE$", "Live");
            fixture.Send("state=paused");
            fixture.WaitOutput("NOWPLAYINGISPAUSED", "1");
            fixture.WaitOutput("DURATION#", "0");
            fixture.Do("push STOP", "release STOP");
            var lines = fixture.WaitReceived(mark, "command=4 (Stop)");
            Assert.DoesNotContain(lines, l => l.Contains("connection"));
        }

        [Fact]
        public void SupportedCommandsSetTheCapabilitiesAndANewListReplacesTheOld()
        {
            fixture.Send("commands=Play,Pause");
            fixture.WaitOutput("CANPLAY", "1");
            fixture.WaitOutput("CANPAUSE", "1");
            foreach (var name in new[] { "CANPLAYPAUSE", "CANSTOP", "CANREWIND", "CANFORWARD", "CANNEXT", "CANPREVIOUS" })
            {
                fixture.WaitOutput(name, "0");
            }
            // The second list replaces the first. Pause is missing, so CANPAUSE falls to 0, and
            // Play:off clears CANPLAY. Entries such as Rewind15Seconds, SkipForward and
            // PreviousChapter are expected to set CANREWIND, CANNEXT and CANPREVIOUS.
            fixture.Send("commands=TogglePlayPause:on,Play:off,Stop,Rewind15Seconds,BeginFastForward,SkipForward,PreviousChapter");
            fixture.WaitOutput("CANPLAY", "0");
            foreach (var name in new[] { "CANPLAYPAUSE", "CANSTOP", "CANREWIND", "CANFORWARD", "CANNEXT", "CANPREVIOUS" })
            {
                fixture.WaitOutput(name, "1");
            }
            fixture.WaitOutput("CANPAUSE", "0");
        }
    }
}
