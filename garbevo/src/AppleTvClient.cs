/*
 * Bridges a SIMPL+ module to one MediaRemoteClient. Initialise loads the commissioning config
 * through AppleTvManager, finds the named device, sets ConfigLoaded and LicenceOk, and builds the
 * client. It then routes the client's callbacks to the settable delegates and connects, either now
 * or whenever the device reports an address. Every command goes through Run and every reading
 * through Text, Flag or a null check. Until Initialise has created a client, commands therefore
 * only log a warning and properties read 0 or an empty string. Commands map onto HID press/release
 * pairs, single HID commands, control key codes, touch phases and text input.
 */
using System;
using Crestron.SimplSharp;
using garbevo;

namespace Zenvatix.SimplSharp.AppleTvClient
{
    /// <summary>
    /// The class a SIMPL+ module drives: it finds the named Apple TV in the commissioning config,
    /// runs one MediaRemoteClient for it, and hands the client's events and state on as delegates
    /// and numeric or string properties.
    /// </summary>
    public class AppleTvClient
    {
        /// <summary>
        /// SIMPL+-callable callback shapes: one carrying a ushort, one carrying nothing.
        /// </summary>
        public delegate void UShortDelegate(ushort value);

        public delegate void NakedDelegate();

        private MediaRemoteClient client;

        /// <summary>
        /// Receives the client's status value cast to ushort on each StatusChanged.
        /// </summary>
        public UShortDelegate UpdateSocketStatus { get; set; }

        public NakedDelegate UpdatePairingStatus { get; set; }

        public NakedDelegate UpdatePlayerStatus { get; set; }

        public NakedDelegate UpdatePlayerCapabilities { get; set; }

        public NakedDelegate UpdateKeyboardStatus { get; set; }

        /// <summary>
        /// Set to 1 only once the config is loaded and the named device is found. Either early
        /// return in Initialise leaves it at 0.
        /// </summary>
        public ushort ConfigLoaded { get; private set; }

        /// <summary>
        /// 1 when VerifyLicence accepts the processor serial, device name and key. The client is
        /// created whichever way this comes out.
        /// </summary>
        public ushort LicenceOk { get; private set; }

        public void Initialise(string appleTvName, ushort subscribeToFeedback)
        {
            // Either early return below leaves client null, which every other member checks.
            AppleTvManager.Initialise();
            if (!AppleTvManager.IsLoaded)
            {
                ErrorLog.Error("AppleTvClient: No valid Apple TV config is loaded for '{0}'.", appleTvName);
                return;
            }
            var device = AppleTvManager.FindDevice(appleTvName);
            if (device == null)
            {
                ErrorLog.Error("AppleTvClient: The config has no Apple TV named '{0}'.", appleTvName);
                return;
            }
            ConfigLoaded = 1;
            var serial = AppleTvManager.GetProcessorSerial();
            LicenceOk = Flag(LicenceVerifier.VerifyLicence(serial, device.DeviceName, device.LicenceKey));

            // The controller identity comes from the manager, and the device keys and licence from
            // the matched entry. Any non-zero subscribeToFeedback becomes true.
            client = new MediaRemoteClient(AppleTvManager.GetSystemGuid(), AppleTvManager.GetPrivateKey(), device.PairingId,
                device.PublicKey, serial, device.DeviceName, device.LicenceKey, subscribeToFeedback != 0);
            client.StatusChanged = status =>
            {
                // The property is read at callback time, so a handler assigned after Initialise
                // still receives updates.
                var handler = UpdateSocketStatus;
                if (handler != null)
                {
                    handler((ushort)status);
                }
            };
            // Each Raise call reads its property when the callback fires, for the same reason as
            // above.
            client.SetConnectedHandler(() => Raise(UpdatePairingStatus));
            client.SetNowPlayingHandler(() => Raise(UpdatePlayerStatus));
            client.SetCapabilitiesHandler(() => Raise(UpdatePlayerCapabilities));
            client.SetKeyboardUpdateHandler(() => Raise(UpdateKeyboardStatus));
            // Reconnects whenever the device's address or port changes.
            device.AddressChanged = (address, port) => client.Connect(address, port);
            // Connects at once only if an address is already known. Otherwise the first connect
            // comes from AddressChanged.
            if (device.Address != null)
            {
                client.Connect(device.Address, device.Port);
            }
        }

        public void ResetConnection()
        {
            Run(c => c.ResetConnection(true));
        }

        public ushort VerifiedSPLUS
        {
            // 1 only when a client exists and reports that it is paired.
            get { return Flag(client != null && client.IsPaired()); }
        }

        public string Title
        {
            get { return Text(c => c.GetTitle()); }
        }

        public string Artist
        {
            get { return Text(c => c.GetArtist()); }
        }

        public string Album
        {
            get { return Text(c => c.GetAlbum()); }
        }

        public string RadioStation
        {
            get { return Text(c => c.GetRadioStationName()); }
        }

        public string ArtworkUrl
        {
            get { return Text(c => c.GetArtworkUrl()); }
        }

        public string CurrentClientId
        {
            get { return Text(c => c.GetBundleId()); }
        }

        public string InputText
        {
            get { return Text(c => c.GetKeyboardText()); }
        }

        public ushort Duration
        {
            // Duration and ElapsedTime pass the client's value through a plain ushort cast.
            get { return client == null ? (ushort)0 : (ushort)client.GetDuration(); }
        }

        public ushort ElapsedTime
        {
            get { return client == null ? (ushort)0 : (ushort)client.GetElapsedTime(); }
        }

        /// <summary>Elapsed time scaled to 0..65535 of the duration; 0 when the duration is 0.</summary>
        public ushort Position
        {
            get
            {
                if (client == null || client.GetDuration() <= 0)
                {
                    return 0;
                }
                // For example, elapsed 30 and duration 120 give 30 * 65535 / 120 = 16383. Math.Min
                // holds the result at 65535 if elapsed runs past the duration.
                return (ushort)Math.Min(65535, client.GetElapsedTime() * 65535 / client.GetDuration());
            }
        }

        public ushort PlayingState
        {
            // The client's playback state number, or 0 with no client.
            get { return client == null ? (ushort)0 : (ushort)client.GetPlaybackState(); }
        }

        public ushort IsAudio
        {
            get { return Flag(client != null && client.IsAudio()); }
        }

        public ushort IsVideo
        {
            get { return Flag(client != null && client.IsVideo()); }
        }

        public ushort KeyboardActiveSPlus
        {
            get { return Flag(client != null && client.IsKeyboardActive()); }
        }

        public ushort CanTogglePlayPause
        {
            get { return Flag(client != null && client.CanTogglePlayPause()); }
        }

        public ushort CanPlay
        {
            get { return Flag(client != null && client.CanPlay()); }
        }

        public ushort CanPause
        {
            get { return Flag(client != null && client.CanPause()); }
        }

        public ushort CanStop
        {
            get { return Flag(client != null && client.CanStop()); }
        }

        public ushort CanRewind
        {
            get { return Flag(client != null && client.CanRewind()); }
        }

        public ushort CanFastForward
        {
            get { return Flag(client != null && client.CanFastForward()); }
        }

        public ushort CanSkipNext
        {
            get { return Flag(client != null && client.CanSkipNext()); }
        }

        public ushort CanSkipBack
        {
            get { return Flag(client != null && client.CanSkipBack()); }
        }

        public void Up()
        {
            // Up, Down, Left, Right and Select are split into press and release calls, so a held
            // button stays down until its release call. Menu, TopMenu, ContextMenu and TypeToSiri
            // each send one SendHidCommand instead.
            Run(c => c.SendHidPress(HidEvent.HidButton.Up));
        }

        public void UpRelease()
        {
            Run(c => c.SendHidRelease(HidEvent.HidButton.Up));
        }

        public void Down()
        {
            Run(c => c.SendHidPress(HidEvent.HidButton.Down));
        }

        public void DownRelease()
        {
            Run(c => c.SendHidRelease(HidEvent.HidButton.Down));
        }

        public void Left()
        {
            Run(c => c.SendHidPress(HidEvent.HidButton.Left));
        }

        public void LeftRelease()
        {
            Run(c => c.SendHidRelease(HidEvent.HidButton.Left));
        }

        public void Right()
        {
            Run(c => c.SendHidPress(HidEvent.HidButton.Right));
        }

        public void RightRelease()
        {
            Run(c => c.SendHidRelease(HidEvent.HidButton.Right));
        }

        public void Select()
        {
            Run(c => c.SendHidPress(HidEvent.HidButton.Select));
        }

        public void SelectRelease()
        {
            Run(c => c.SendHidRelease(HidEvent.HidButton.Select));
        }

        public void Menu()
        {
            Run(c => c.SendHidCommand(HidEvent.HidButton.Menu));
        }

        public void TopMenu()
        {
            Run(c => c.SendHidCommand(HidEvent.HidButton.TopMenu));
        }

        public void ContextMenu()
        {
            Run(c => c.SendHidCommand(HidEvent.HidButton.ContextMenu));
        }

        public void TypeToSiri()
        {
            Run(c => c.SendHidCommand(HidEvent.HidButton.Siri));
        }

        public void PlayPause()
        {
            // Transport commands go through Command as control key codes rather than HID events.
            // Rewind and Forward each need their matching End call.
            Command(ControlMessage.KeyCode.TogglePlayPause);
        }

        public void Play()
        {
            Command(ControlMessage.KeyCode.Play);
        }

        public void Pause()
        {
            Command(ControlMessage.KeyCode.Pause);
        }

        public void Stop()
        {
            Command(ControlMessage.KeyCode.Stop);
        }

        public void Next()
        {
            Command(ControlMessage.KeyCode.NextTrack);
        }

        public void Previous()
        {
            Command(ControlMessage.KeyCode.PreviousTrack);
        }

        public void Rewind()
        {
            Command(ControlMessage.KeyCode.BeginRewind);
        }

        public void EndRewind()
        {
            Command(ControlMessage.KeyCode.EndRewind);
        }

        public void Forward()
        {
            Command(ControlMessage.KeyCode.BeginFastForward);
        }

        public void EndForward()
        {
            Command(ControlMessage.KeyCode.EndFastForward);
        }

        /// <summary>Seeks on the same 0..65535 scale as Position.</summary>
        public void PositionSet(ushort position)
        {
            // The inverse of Position: 32768 with a 120-second duration gives 32768 * 120 / 65535
            // = 60. A zero duration seeks to 0.
            Run(c => c.SendSeek(position * c.GetDuration() / 65535));
        }

        public void GestureDown(ushort x, ushort y)
        {
            // The coordinates are passed through unscaled. Down, Move and Up map to the Began,
            // Moved and Ended phases.
            Run(c => c.HandleTouchInput(x, y, TouchEvent.TouchPhase.Began));
        }

        public void GestureMove(ushort x, ushort y)
        {
            Run(c => c.HandleTouchInput(x, y, TouchEvent.TouchPhase.Moved));
        }

        public void GestureUp(ushort x, ushort y)
        {
            Run(c => c.HandleTouchInput(x, y, TouchEvent.TouchPhase.Ended));
        }

        public void GenericHid(ushort page, ushort key, ushort state)
        {
            // page and key keep only their low byte. Any non-zero state means pressed.
            Run(c => c.SendHidEvent((byte)page, (byte)key, state != 0));
        }

        public void KeyboardTextMessage(string text)
        {
            // Set replaces the field's whole text. KeyboardClear sends an empty string with the
            // Clear action.
            Run(c => c.SendTextInput(text, (int)ChannelMessage.ActionType.Set));
        }

        public void KeyboardClear()
        {
            Run(c => c.SendTextInput(string.Empty, (int)ChannelMessage.ActionType.Clear));
        }

        public void KeyboardEnter()
        {
            // Sent through KeyboardKey as one press-then-release on HID page 7.
            KeyboardKey(0x28);
        }

        public void KeyboardBack()
        {
            KeyboardKey(0x2A);
        }

        public void SubscribeTo(ushort artworkUpdates, ushort nowPlayingUpdates, ushort volumeUpdates, ushort keyboardUpdates)
        {
            // Each argument becomes true when non-zero; all four flags go in one call.
            Run(c => c.SendFeatureFlags(artworkUpdates != 0, nowPlayingUpdates != 0, volumeUpdates != 0, keyboardUpdates != 0));
        }

        /// <summary>Press and release of a key on the HID keyboard page (7).</summary>
        private void KeyboardKey(byte usage)
        {
            Run(c =>
            {
                // Press and release go out back to back inside one Run, so there is no hold.
                c.SendHidEvent(7, usage, true);
                c.SendHidEvent(7, usage, false);
            });
        }

        private void Command(ControlMessage.KeyCode key)
        {
            Run(c => c.SendControlCommand(key));
        }

        private void Run(Action<MediaRemoteClient> action)
        {
            // Logs one warning per call while there is no client, then does nothing.
            if (client == null)
            {
                ErrorLog.Warn("AppleTvClient: No Apple TV client - check the config and APPLETVNAME.");
                return;
            }
            action(client);
        }

        private string Text(Func<MediaRemoteClient, string> getter)
        {
            // Both a missing client and a null result give an empty string, so SIMPL+ never
            // receives null.
            return client == null ? string.Empty : getter(client) ?? string.Empty;
        }

        private static ushort Flag(bool value)
        {
            return value ? (ushort)1 : (ushort)0;
        }

        private static void Raise(NakedDelegate handler)
        {
            if (handler != null)
            {
                handler();
            }
        }
    }
}
