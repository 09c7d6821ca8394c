using System.Collections.Generic;

namespace garbevo
{
    /// <summary>Messages that carry no field the client reads: notification, voice input device ones.</summary>
    internal class SkipMessage : Message
    {
        /// <summary>
        /// This consumes every field up to the limit, so the enclosing reader resumes right after
        /// this message.
        /// </summary>
        public override void MergeFrom(FrameDecoder reader)
        {
            reader.SkipRemainingFields();
        }
    }

    internal sealed class KeyMessage2 : SkipMessage
    {
    }

    internal sealed class AppMessage : SkipMessage
    {
    }

    /// <summary>One supported command: the command (field 1) and its enabled flag (field 2).</summary>
    internal sealed class ControlMessage : Message
    {
        /// <summary>MRP command numbers; SetVolume is the seek to a playback position.</summary>
        public enum KeyCode
        {
            Unknown = 0,
            Play = 1,
            Pause = 2,
            TogglePlayPause = 3,
            Stop = 4,
            NextTrack = 5,
            PreviousTrack = 6,
            BeginFastForward = 9,
            EndFastForward = 10,
            BeginRewind = 11,
            EndRewind = 12,
            Rewind15Seconds = 13,
            FastForward15Seconds = 14,
            Rewind30Seconds = 15,
            FastForward30Seconds = 16,
            SkipForward = 18,
            SkipBackward = 19,
            NextChapter = 25,
            PreviousChapter = 26,
            SetVolume = 45
        }

        /// <summary>
        /// Command stays Unknown and Enabled stays null when their field is absent, so null means
        /// not sent rather than false.
        /// </summary>
        public KeyCode Command;
        public bool? Enabled;

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            // ReadTag returns 0 at the nested limit, which ends the loop at the end of this
            // message.
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                switch (num)
                {
                    // Numbers not listed in KeyCode still cast without error and keep their value.
                    case 1: Command = (KeyCode)reader.ReadEnum(); break;
                    case 2: Enabled = reader.ReadBool(); break;
                    default: reader.SkipField(); break;
                }
            }
        }
    }

    /// <summary>The supported-commands list (repeated field 1).</summary>
    internal sealed class SupportedCommandsMessage : Message
    {
        /// <summary>
        /// Commands accumulate across repeated field 1 in wire order, and duplicates are kept.
        /// </summary>
        private readonly List<ControlMessage> commands = new List<ControlMessage>();

        public IEnumerable<ControlMessage> GetCommands()
        {
            return commands;
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                if (num == 1u)
                {
                    var command = new ControlMessage();
                    reader.ReadMessage(command);
                    commands.Add(command);
                }
                else
                {
                    reader.SkipField();
                }
            }
        }
    }

    /// <summary>Now-playing info of a set-state message.</summary>
    internal sealed class NowPlayingStateMessage : Message
    {
        /// <summary>
        /// The strings stay null and the doubles stay without value when their field is absent.
        /// </summary>
        public string Album, Artist, Title;
        public double? Duration, ElapsedTime, Timestamp;

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                switch (num)
                {
                    case 1: Album = reader.ReadString(); break;
                    case 2: Artist = reader.ReadString(); break;
                    // Fields 3, 4 and 8 are read as eight fixed bytes; the wire type in the key is
                    // not checked.
                    case 3: Duration = reader.ReadDouble(); break;
                    case 4: ElapsedTime = reader.ReadDouble(); break;
                    case 8: Timestamp = reader.ReadDouble(); break;
                    case 9: Title = reader.ReadString(); break;
                    default: reader.SkipField(); break;
                }
            }
        }
    }

    /// <summary>A playback queue (content items, repeated field 2).</summary>
    internal sealed class PlaybackQueueMessage : Message
    {
        /// <summary>
        /// FirstItem is null when the queue has no item.
        /// </summary>
        public ContentItemMessage FirstItem;

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                if (num == 2u)
                {
                    var item = new ContentItemMessage();
                    reader.ReadMessage(item);
                    // Later items are still decoded, which moves the reader past them, but only
                    // the first is kept.
                    FirstItem = FirstItem ?? item;
                }
                else
                {
                    reader.SkipField();
                }
            }
        }
    }

    /// <summary>Set state (field 9): now-playing info, supported commands, queue, player, state.</summary>
    internal sealed class PlaybackUpdate : Message
    {
        public enum PlaybackState
        {
            Unknown = 0,
            Playing = 1,
            Paused = 2,
            Stopped = 3,
            Interrupted = 4,
            Seeking = 5
        }

        private NowPlayingStateMessage info;
        private SupportedCommandsMessage commands;
        private PlaybackQueueMessage queue;
        private string displayId;
        private PlaybackState state;

        public PlaybackState GetPlaybackState()
        {
            return state;
        }

        public SupportedCommandsMessage GetSupportedCommands()
        {
            return commands;
        }

        public NowPlayingStateMessage GetNowPlayingInfo()
        {
            return info;
        }

        /// <summary>
        /// This accessor and the ones below dereference info, which stays null unless field 1 was
        /// present.
        /// </summary>
        public string GetTitle()
        {
            return info.Title;
        }

        public string GetArtist()
        {
            return info.Artist;
        }

        public string GetAlbum()
        {
            return info.Album;
        }

        public string GetDisplayId()
        {
            return displayId;
        }

        public ulong? GetTimestamp()
        {
            // The cast truncates toward zero, so 1234.9 becomes 1234.
            return info.Timestamp.HasValue ? (ulong?)info.Timestamp.Value : null;
        }

        public double? GetDuration()
        {
            return info.Duration;
        }

        public double? GetElapsedTime()
        {
            return info.ElapsedTime;
        }

        /// <summary>The media type of the queue's first item, none when there is no queue.</summary>
        public NowPlayingInfo.KeyboardStatus GetMediaType()
        {
            // Any of these three levels can be missing, so each is checked before the cast.
            if (queue == null || queue.FirstItem == null || queue.FirstItem.GetMetadata() == null)
            {
                return NowPlayingInfo.KeyboardStatus.None;
            }
            // An absent media type becomes 0, which is None; other numbers are cast without a
            // range check.
            return (NowPlayingInfo.KeyboardStatus)(queue.FirstItem.GetMetadata().GetMediaType() ?? 0);
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                switch (num)
                {
                    // A repeated field replaces the earlier message instead of merging into it.
                    case 1: info = new NowPlayingStateMessage(); reader.ReadMessage(info); break;
                    case 2: commands = new SupportedCommandsMessage(); reader.ReadMessage(commands); break;
                    case 3: queue = new PlaybackQueueMessage(); reader.ReadMessage(queue); break;
                    case 4: displayId = reader.ReadString(); break;
                    // An unlisted state number still casts and keeps its value.
                    case 6: state = (PlaybackState)reader.ReadEnum(); break;
                    default: reader.SkipField(); break;
                }
            }
        }
    }

    /// <summary>Content item metadata: the now-playing details of one item.</summary>
    internal sealed class NowPlayingInfo : Message
    {
        /// <summary>The media type: Editing is audio, Visible is video.</summary>
        public enum KeyboardStatus
        {
            None = 0,
            Editing = 1,
            Visible = 2
        }

        /// <summary>
        /// Every field stays null when absent; none gets a default.
        /// </summary>
        private string title, artist, seriesName, albumName, contentId, radioStationName;
        private double? duration, elapsedTime;
        private int? mediaType;
        private bool? isCurrentlyPlaying;
        public float? PlaybackRate;
        public string ArtworkUrl;

        public string GetTitle()
        {
            return title;
        }

        public string GetArtist()
        {
            return artist;
        }

        public string GetSeriesName()
        {
            return seriesName;
        }

        public string GetAlbumName()
        {
            return albumName;
        }

        public string GetContentId()
        {
            return contentId;
        }

        public string GetRadioStationName()
        {
            return radioStationName;
        }

        public double? GetDuration()
        {
            return duration;
        }

        public double? GetElapsedTime()
        {
            return elapsedTime;
        }

        public int? GetMediaType()
        {
            return mediaType;
        }

        public bool? IsCurrentlyPlaying()
        {
            return isCurrentlyPlaying;
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                switch (num)
                {
                    case 1: title = reader.ReadString(); break;
                    case 6: albumName = reader.ReadString(); break;
                    case 7: artist = reader.ReadString(); break;
                    case 14: duration = reader.ReadDouble(); break;
                    case 27: isCurrentlyPlaying = reader.ReadBool(); break;
                    case 35: elapsedTime = reader.ReadDouble(); break;
                    // Field 39 is read as four fixed bytes.
                    case 39: PlaybackRate = reader.ReadFloat(); break;
                    case 44: contentId = reader.ReadString(); break;
                    case 52: radioStationName = reader.ReadString(); break;
                    case 63: seriesName = reader.ReadString(); break;
                    // PlaybackUpdate.GetMediaType casts this number to KeyboardStatus.
                    case 64: mediaType = reader.ReadEnum(); break;
                    case 70: ArtworkUrl = reader.ReadString(); break;
                    default: reader.SkipField(); break;
                }
            }
        }
    }

    /// <summary>A content item; GetMetadata() is its metadata (field 2).</summary>
    internal sealed class ContentItemMessage : Message
    {
        /// <summary>
        /// metadata stays null when field 2 is absent, which PlaybackUpdate.GetMediaType checks
        /// for.
        /// </summary>
        private NowPlayingInfo metadata;

        public NowPlayingInfo GetMetadata()
        {
            return metadata;
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                if (num == 2u)
                {
                    metadata = new NowPlayingInfo();
                    reader.ReadMessage(metadata);
                }
                else
                {
                    reader.SkipField();
                }
            }
        }
    }

    /// <summary>Update content item (field 60); GetContentItem() is the first content item.</summary>
    internal sealed class ButtonMessage : Message
    {
        private ContentItemMessage item;

        public ContentItemMessage GetContentItem()
        {
            return item;
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                // Only the first content item is decoded; later ones are skipped without being
                // read into a message.
                if (num == 1u && item == null)
                {
                    item = new ContentItemMessage();
                    reader.ReadMessage(item);
                }
                else
                {
                    reader.SkipField();
                }
            }
        }
    }

    /// <summary>A now-playing client; GetBundleId() is its bundle identifier (field 2).</summary>
    internal sealed class NowPlayingClientMessage : Message
    {
        /// <summary>
        /// bundleId stays null when field 2 is absent.
        /// </summary>
        private string bundleId;

        public string GetBundleId()
        {
            return bundleId;
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                if (num == 2u)
                {
                    bundleId = reader.ReadString();
                }
                else
                {
                    reader.SkipField();
                }
            }
        }
    }

    /// <summary>A player path; Client is its client (field 2).</summary>
    internal sealed class PlayerPathMessage : Message
    {
        public NowPlayingClientMessage Client;

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                if (num == 2u)
                {
                    // A repeated field 2 replaces the earlier client.
                    Client = new NowPlayingClientMessage();
                    reader.ReadMessage(Client);
                }
                else
                {
                    reader.SkipField();
                }
            }
        }
    }

    /// <summary>A message whose field 1 is a player path: set now-playing player, remove player.</summary>
    internal class PlayerPathHolder : Message
    {
        /// <summary>
        /// path stays null when field 1 is absent, and a repeated field 1 replaces it.
        /// </summary>
        private PlayerPathMessage path;

        public PlayerPathMessage GetPlayerPath()
        {
            return path;
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                if (num == 1u)
                {
                    path = new PlayerPathMessage();
                    reader.ReadMessage(path);
                }
                else
                {
                    reader.SkipField();
                }
            }
        }
    }

    /// <summary>Set now-playing player (field 51).</summary>
    internal sealed class VolumeMessage : PlayerPathHolder
    {
    }

    /// <summary>Remove player (field 58).</summary>
    internal sealed class AppLaunchUpdate : PlayerPathHolder
    {
    }

    /// <summary>Update client (field 59); GetClient() is the client.</summary>
    internal sealed class ArtworkMessage : Message
    {
        /// <summary>
        /// client stays null when field 1 is absent, and a repeated field 1 replaces it.
        /// </summary>
        private NowPlayingClientMessage client;

        public NowPlayingClientMessage GetClient()
        {
            return client;
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                if (num == 1u)
                {
                    client = new NowPlayingClientMessage();
                    reader.ReadMessage(client);
                }
                else
                {
                    reader.SkipField();
                }
            }
        }
    }

    /// <summary>Keyboard (field 28): the keyboard state and the text of its editing attributes.</summary>
    internal sealed class KeyboardUpdate : Message
    {
        /// <summary>
        /// This is the raw keyboard state number, with no range check.
        /// </summary>
        private int state;
        /// <summary>
        /// text starts empty rather than null, so GetText never returns null when field 3 never
        /// arrives.
        /// </summary>
        private string text = string.Empty;

        public int GetState()
        {
            return state;
        }

        public string GetText()
        {
            return text;
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                switch (num)
                {
                    case 1:
                        state = reader.ReadEnum();
                        break;
                    case 3:
                        var attributes = new TextAttributesMessage();
                        reader.ReadMessage(attributes);
                        // Attributes without field 1 keep their empty default, so text becomes
                        // empty and any earlier text is cleared.
                        text = attributes.Text;
                        break;
                    default:
                        reader.SkipField();
                        break;
                }
            }
        }
    }

    /// <summary>Text editing attributes; Text is their title (field 1).</summary>
    internal sealed class TextAttributesMessage : Message
    {
        /// <summary>
        /// Text is empty, not null, when field 1 is absent.
        /// </summary>
        public string Text = string.Empty;

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                if (num == 1u)
                {
                    Text = reader.ReadString();
                }
                else
                {
                    reader.SkipField();
                }
            }
        }
    }
}
