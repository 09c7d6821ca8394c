// Stand-in for an Apple TV: one controller connection. Device info and pair-verify in clear, then
// the ChaCha20-Poly1305 session with the keys the pair-verify derived.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using garbevo;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Parameters;
using Org.BouncyCastle.Math.EC.Rfc7748;
using Org.BouncyCastle.Math.EC.Rfc8032;

namespace AppleTvStandIn
{
    internal sealed class Session
    {
        private static readonly Dictionary<int, string> TypeNames = new Dictionary<int, string>
        {
            { 1, "SEND_COMMAND" }, { 6, "REGISTER_HID_DEVICE" }, { 8, "SEND_HID_EVENT" }, { 10, "SEND_VIRTUAL_TOUCH_EVENT" },
            { 15, "DEVICE_INFO" }, { 16, "CLIENT_UPDATES_CONFIG" }, { 24, "GET_KEYBOARD_SESSION" }, { 25, "TEXT_INPUT" },
            { 32, "PLAYBACK_QUEUE_REQUEST" }, { 34, "CRYPTO_PAIRING" }, { 38, "SET_CONNECTION_STATE" },
            { 43, "SEND_PACKED_VIRTUAL_TOUCH_EVENT" }
        };

        private readonly StandInAppleTv device;
        private readonly TcpClient tcp;
        private readonly NetworkStream stream;
        private readonly object sendLock = new object();
        private byte[] ephemeralPrivate, ephemeralPublic, controllerEphemeral, sharedSecret;
        private byte[] readKey, writeKey;
        private long readCounter, writeCounter;
        private bool encrypted;

        public Session(StandInAppleTv device, TcpClient tcp)
        {
            this.device = device;
            this.tcp = tcp;
            stream = tcp.GetStream();
        }

        public void Start()
        {
            new Thread(ReadLoop) { IsBackground = true }.Start();
        }

        public void Close()
        {
            tcp.Close();
        }

        public void SendUpdate(Proto message)
        {
            if (encrypted)
            {
                Send(message);
            }
        }

        private void ReadLoop()
        {
            try
            {
                while (true)
                {
                    var body = ReadFrame();
                    if (body == null)
                    {
                        break;
                    }
                    Handle(encrypted ? Crypt(false, readKey, readCounter++, body) : body);
                }
            }
            catch (Exception ex) when (ex is System.IO.IOException || ex is ObjectDisposedException || ex is SocketException)
            {
            }
            catch (Exception ex)
            {
                device.Write("session error: " + ex.Message);
            }
            device.Write("connection closed");
            device.Remove(this);
            tcp.Close();
        }

        private byte[] ReadFrame()
        {
            int length = 0;
            for (int shift = 0; ; shift += 7)
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    return null;
                }
                length |= (b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                {
                    break;
                }
            }
            var body = new byte[length];
            for (int read = 0; read < length;)
            {
                int n = stream.Read(body, read, length - read);
                if (n == 0)
                {
                    return null;
                }
                read += n;
            }
            return body;
        }

        /// <summary>
        /// Messages are printed; only device info, pair-verify and the case that hands out device
        /// id 9 get a reply. A real Apple TV also answers other requests, such as a playback queue
        /// request, which here are printed and left unanswered.
        /// </summary>
        private void Handle(byte[] body)
        {
            var reader = new FrameDecoder(body, 0, body.Length);
            int type = 0, field = 0;
            string identifier = null;
            byte[] payload = new byte[0];
            uint key;
            while ((key = reader.ReadTag()) != 0)
            {
                int number = (int)(key >> 3);
                if (number == 1)
                {
                    type = reader.ReadEnum();
                }
                else if (number == 2)
                {
                    identifier = reader.ReadString();
                }
                else if ((key & 7) == 2 && number >= 6 && number != 85)
                {
                    field = number;
                    payload = reader.ReadBytes();
                }
                else
                {
                    reader.SkipField();
                }
            }
            string name;
            device.Write(string.Format("recv {0}{1}", TypeNames.TryGetValue(type, out name) ? name : "TYPE_" + type, Describe(field, payload, identifier)));
        }

        private static T Decode<T>(byte[] payload, T message) where T : Message
        {
            message.MergeFrom(new FrameDecoder(payload, 0, payload.Length));
            return message;
        }

        private string Describe(int field, byte[] payload, string identifier)
        {
            switch (field)
            {
                case 20:
                    // The device info reply carries just the unique id and the name. A real Apple
                    // TV sends many more fields, such as its system version and model.
                    Send(new Proto().Add(1, 15).Add(2, identifier).Add(4, 0).Add(20,
                        new Proto().Add(1, device.UniqueId).Add(2, device.Name).Add(19, device.UniqueId)));
                    return " name=" + Decode(payload, new DeviceInfoMessage()).Name;
                case 39:
                    return Pairing(Decode(payload, new CryptoPairingMessage()));
                case 6:
                    var command = Decode(payload, new KeyMessage(ControlMessage.KeyCode.Unknown));
                    var position = command.Options == null ? null : command.Options.PlaybackPosition;
                    if (command.Command == ControlMessage.KeyCode.SetVolume && position.HasValue)
                    {
                        device.Seek(position.Value);
                    }
                    return string.Format(" command={0} ({1}){2}", (int)command.Command, CommandName(command.Command),
                        position.HasValue ? " position=" + position.Value.ToString("0.###", System.Globalization.CultureInfo.InvariantCulture) : string.Empty);
                case 13:
                    var hid = Decode(payload, new HidEvent());
                    return string.Format(" page=0x{0:X2} usage=0x{1:X2} down={2}", hid.UsagePage, hid.Usage, hid.Pressed ? 1 : 0);
                case 15:
                    var touch = Decode(payload, new TouchPayload());
                    return string.Format(" device={0} x={1} y={2} phase={3} finger={4}", touch.VirtualDeviceId, touch.Event.X, touch.Event.Y, (int)touch.Event.Phase, touch.Event.Finger);
                case 30:
                    var text = Decode(payload, new ChannelMessage());
                    return string.Format(" text=\"{0}\" action={1} ({2})", text.Text, (int)text.Action, text.Action);
                case 21:
                    var flags = Decode(payload, new FeatureFlagsMessage());
                    return string.Format(" flags={0},{1},{2},{3}", Bit(flags.ArtworkUpdates), Bit(flags.NowPlayingUpdates), Bit(flags.VolumeUpdates), Bit(flags.KeyboardUpdates));
                case 42:
                    return " state=" + (int)Decode(payload, new StatefulProcessor()).CurrentMode;
                case 11:
                    var descriptor = Decode(payload, new WrapperMessage()).Inner;
                    Send(new Proto().Add(1, 7).Add(2, identifier).Add(12, new Proto().Add(1, 0).Add(2, 9)));
                    return string.Format(" width={0} height={1} -> device id 9", descriptor.ScreenWidth, descriptor.ScreenHeight);
                default:
                    return field == 0 ? string.Empty : " field=" + field;
            }
        }

        private static string CommandName(ControlMessage.KeyCode command)
        {
            return command == ControlMessage.KeyCode.SetVolume ? "SeekToPlaybackPosition" : command.ToString();
        }

        private static int Bit(bool? value)
        {
            return value == true ? 1 : 0;
        }

        /// <summary>Pair-verify: answers M1 with M2, and M3 with M4 or an authentication error.</summary>
        private string Pairing(CryptoPairingMessage message)
        {
            // Only pair-verify is served. Any other state, such as the steps of pair-setup, is
            // printed without a reply, where a real Apple TV runs pair-setup to learn a new
            // controller's key.
            var tlv = SegmentCodec.ParseRecords(message.PairingData);
            var stateRecord = tlv.Find(r => r.TypeCode == 6);
            int step = stateRecord == null ? 0 : stateRecord.Data[0];
            if (step == 1)
            {
                controllerEphemeral = tlv.Find(r => r.TypeCode == 3).Data;
                ephemeralPrivate = new byte[32];
                System.Security.Cryptography.RandomNumberGenerator.Fill(ephemeralPrivate);
                ephemeralPublic = new byte[32];
                X25519.ScalarMultBase(ephemeralPrivate, 0, ephemeralPublic, 0);
                sharedSecret = new byte[32];
                X25519.ScalarMult(ephemeralPrivate, 0, controllerEphemeral, 0, sharedSecret, 0);
                var identifier = Encoding.UTF8.GetBytes(device.PairingId);
                var signature = device.Sign(ephemeralPublic.Concat(identifier).Concat(controllerEphemeral).ToArray());
                var inner = SegmentCodec.SerializeRecords(new List<TaggedRecord> { Record(1, identifier), Record(10, signature) });
                var sealedData = Crypt(true, VerifyKey(), Label("PV-Msg02"), inner);
                SendPairing(Record(6, new byte[] { 2 }), Record(3, ephemeralPublic), Record(5, sealedData));
                return " state=1 -> M2";
            }
            if (step == 3)
            {
                var plain = Crypt(false, VerifyKey(), Label("PV-Msg03"), tlv.Find(r => r.TypeCode == 5).Data);
                var inner = SegmentCodec.ParseRecords(plain);
                var controllerId = inner.Find(r => r.TypeCode == 1).Data;
                var signed = controllerEphemeral.Concat(controllerId).Concat(ephemeralPublic).ToArray();
                var signature = inner.Find(r => r.TypeCode == 10).Data;
                // The controller key is the one from the commissioning config, not one stored by a
                // pair-setup as on a real Apple TV, so only the controller written to that config
                // can verify.
                if (!Ed25519.Verify(signature, 0, device.ControllerPublicKey, 0, signed, 0, signed.Length))
                {
                    SendPairing(Record(6, new byte[] { 4 }), Record(7, new byte[] { 2 }));
                    return " state=3 -> refused: the controller signature does not verify";
                }
                SendPairing(Record(6, new byte[] { 4 }));
                writeKey = SessionKey("MediaRemote-Read-Encryption-Key");
                readKey = SessionKey("MediaRemote-Write-Encryption-Key");
                readCounter = writeCounter = 0;
                encrypted = true;
                return " state=3 -> M4, verified " + Encoding.UTF8.GetString(controllerId);
            }
            return " state=" + step;
        }

        private static TaggedRecord Record(int type, byte[] data)
        {
            return new TaggedRecord { TypeCode = type, Length = data.Length, Data = data };
        }

        private void SendPairing(params TaggedRecord[] records)
        {
            var data = SegmentCodec.SerializeRecords(records.ToList());
            Send(new Proto().Add(1, 34).Add(39, new Proto().Add(1, data).Add(5, (int)records[0].Data[0])));
        }

        private byte[] VerifyKey()
        {
            return Hkdf("Pair-Verify-Encrypt-Salt", "Pair-Verify-Encrypt-Info");
        }

        private byte[] SessionKey(string info)
        {
            return Hkdf("MediaRemote-Salt", info);
        }

        private byte[] Hkdf(string salt, string info)
        {
            var hkdf = new HkdfBytesGenerator(new Sha512Digest());
            hkdf.Init(new HkdfParameters(sharedSecret, Encoding.UTF8.GetBytes(salt), Encoding.UTF8.GetBytes(info)));
            var key = new byte[32];
            hkdf.GenerateBytes(key, 0, key.Length);
            return key;
        }

        private static byte[] Label(string label)
        {
            return new byte[4].Concat(Encoding.ASCII.GetBytes(label)).ToArray();
        }

        private static byte[] Crypt(bool encrypt, byte[] key, long counter, byte[] data)
        {
            var nonce = new byte[12];
            BitConverter.GetBytes(counter).CopyTo(nonce, 4);
            return Crypt(encrypt, key, nonce, data);
        }

        private static byte[] Crypt(bool encrypt, byte[] key, byte[] nonce, byte[] data)
        {
            var cipher = new ChaCha20Poly1305();
            cipher.Init(encrypt, new AeadParameters(new KeyParameter(key), 128, nonce));
            var output = new byte[cipher.GetOutputSize(data.Length)];
            int length = cipher.ProcessBytes(data, 0, data.Length, output, 0);
            cipher.DoFinal(output, length);
            return output;
        }

        private void Send(Proto message)
        {
            lock (sendLock)
            {
                var body = new byte[message.ComputeSize()];
                new FrameWriter(body, 0, body.Length).WriteBody(message);
                if (encrypted)
                {
                    body = Crypt(true, writeKey, writeCounter++, body);
                }
                var frame = new byte[VarintCodec.SizeOfLength(body.Length) + body.Length];
                new FrameWriter(frame, 0, frame.Length).Write(body);
                stream.Write(frame, 0, frame.Length);
            }
        }
    }
}
