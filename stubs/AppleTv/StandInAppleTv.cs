// Stand-in for an Apple TV (a device, not rebuilt): the commissioning tool's config file, Bonjour
// answers, and MRP over TCP with pair-verify and the encrypted session. Its crypto is
// BouncyCastle's, so it checks the library's own independently. No licence key is ever made.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using StandInSettings = Crestron.SimplSharp.StandInSettings;
using garbevo;
using Newtonsoft.Json;
using Org.BouncyCastle.Math.EC.Rfc8032;
using Zenvatix.SimplSharp.MediaRemote.Serialisation;

namespace AppleTvStandIn
{
    public sealed class StandInAppleTv : IDisposable
    {
        public const string Service = "_mediaremotetv._tcp.local";

        private readonly byte[] deviceSeed = new byte[32];
        private readonly List<Session> sessions = new List<Session>();
        private readonly Dictionary<string, string> state = new Dictionary<string, string>();
        private TcpListener listener;
        private UdpClient mdns;
        private double elapsedBase;
        private DateTime playingSince;

        public StandInAppleTv(string name)
        {
            Name = name;
            PairingId = Guid.NewGuid().ToString().ToUpperInvariant();
            UniqueId = Guid.NewGuid().ToString().ToUpperInvariant();
            System.Security.Cryptography.RandomNumberGenerator.Fill(deviceSeed);
        }

        public string Name { get; private set; }

        public string PairingId { get; private set; }

        public string UniqueId { get; private set; }

        public int Port { get; private set; }

        /// <summary>The controller key that M3 signatures are checked with.</summary>
        public byte[] ControllerPublicKey { get; set; }

        /// <summary>One line per message received, and per notable event.</summary>
        public event Action<string> Log;

        /// <summary>
        /// As the commissioning tool: writes \NVRAM\Zenvatix\atvconfig.json for the configured
        /// processor serial, with fresh controller keys and an empty licence key, and saves this
        /// Apple TV's own key beside it. Where the config already holds this Apple TV and the saved
        /// key is its key, the identity is taken from them and the config is left as it is.
        /// </summary>
        public void WriteConfig()
        {
            var path = StandInSettings.MapPath(@"\NVRAM\Zenvatix\atvconfig.json");
            var keyPath = Path.Combine(Path.GetDirectoryName(path), "appletv-standin.key");
            if (KeepIdentity(path, keyPath))
            {
                Write("identity kept from " + path);
                return;
            }
            var controllerSeed = new byte[32];
            System.Security.Cryptography.RandomNumberGenerator.Fill(controllerSeed);
            ControllerPublicKey = PublicKeyOf(controllerSeed);
            var config = new AppleTvCommissioningToolConfig
            {
                ControlSystemMacAddress = string.Empty,
                ControlSystemTouchSettableId = StandInSettings.Serial,
                ControlSystemGuid = Guid.NewGuid().ToString().ToUpperInvariant(),
                ControlSystemPrivateKey = Convert.ToHexString(controllerSeed),
                Devices = new List<AppleTvCommissioningToolConfig.AppleTvEntry>
                {
                    new AppleTvCommissioningToolConfig.AppleTvEntry
                    {
                        Name = Name,
                        AtvUniqueIdentifier = UniqueId,
                        AtvPairingIdentifier = PairingId,
                        AtvPublicKey = Convert.ToHexString(PublicKeyOf(deviceSeed)),
                        LicenceKey = string.Empty
                    }
                }
            };
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonConvert.SerializeObject(config, Formatting.Indented));
            File.WriteAllText(keyPath, "# Apple TV stand-in's own Ed25519 key seed (hex), kept across restarts\n" + Convert.ToHexString(deviceSeed) + "\n");
            Write("config written to " + path);
        }

        private bool KeepIdentity(string path, string keyPath)
        {
            if (!File.Exists(path) || !File.Exists(keyPath))
            {
                return false;
            }
            var config = JsonConvert.DeserializeObject<AppleTvCommissioningToolConfig>(File.ReadAllText(path));
            var entry = (config.Devices ?? new List<AppleTvCommissioningToolConfig.AppleTvEntry>()).Find(d => string.Equals(d.Name, Name, StringComparison.OrdinalIgnoreCase));
            var seed = Convert.FromHexString(File.ReadAllLines(keyPath)[1]);
            if (entry == null || !string.Equals(entry.AtvPublicKey, Convert.ToHexString(PublicKeyOf(seed)), StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            seed.CopyTo(deviceSeed, 0);
            PairingId = entry.AtvPairingIdentifier;
            UniqueId = entry.AtvUniqueIdentifier;
            ControllerPublicKey = PublicKeyOf(Convert.FromHexString(config.ControlSystemPrivateKey));
            return true;
        }

        /// <summary>Starts MRP on 127.0.0.1 (port 0 picks one) and Bonjour on the mDNS stand-in address.</summary>
        public void Start(int port = 0)
        {
            // MRP is served only on the loopback address, while a real Apple TV listens on its
            // network address.
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            mdns = new UdpClient();
            mdns.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            mdns.Client.Bind(new IPEndPoint(IPAddress.Parse(StandInSettings.MdnsAddress), 5353));
            new Thread(AcceptLoop) { IsBackground = true }.Start();
            new Thread(MdnsLoop) { IsBackground = true }.Start();
            Write(string.Format("'{0}' serving MRP on 127.0.0.1:{1}, Bonjour on {2}:5353", Name, Port, StandInSettings.MdnsAddress));
        }

        public void Dispose()
        {
            listener.Stop();
            mdns.Close();
            lock (sessions)
            {
                sessions.ForEach(s => s.Close());
            }
        }

        internal void Write(string line)
        {
            var handler = Log;
            if (handler != null)
            {
                handler(line);
            }
        }

        internal static byte[] PublicKeyOf(byte[] seed)
        {
            var publicKey = new byte[32];
            Ed25519.GeneratePublicKey(seed, 0, publicKey, 0);
            return publicKey;
        }

        internal byte[] Sign(byte[] message)
        {
            var signature = new byte[64];
            Ed25519.Sign(deviceSeed, 0, message, 0, message.Length, signature, 0);
            return signature;
        }

        private void AcceptLoop()
        {
            try
            {
                while (true)
                {
                    var session = new Session(this, listener.AcceptTcpClient());
                    lock (sessions)
                    {
                        sessions.Add(session);
                    }
                    Write("connection from a controller");
                    session.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        internal void Remove(Session session)
        {
            lock (sessions)
            {
                sessions.Remove(session);
            }
        }

        private void MdnsLoop()
        {
            try
            {
                while (true)
                {
                    var from = new IPEndPoint(IPAddress.Any, 0);
                    // Each matching query is answered by unicast to the sender, while a real Apple
                    // TV's responder multicasts its answer to an ordinary query.
                    var data = mdns.Receive(ref from);
                    var query = new MdnsPacket();
                    if (!query.Decode(data, (ushort)data.Length) || !query.Questions.Exists(q => MdnsPacket.DecodeName(q.Name) == Service))
                    {
                        continue;
                    }
                    var answer = Announcement(IPAddress.Loopback.GetAddressBytes());
                    mdns.Send(answer, answer.Length, from);
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>PTR, then SRV, TXT (Name=) and A as additional records.</summary>
        internal byte[] Announcement(byte[] address)
        {
            var instance = MdnsPacket.EncodeName(Name + "." + Service);
            var host = MdnsPacket.EncodeName("AppleTvStandIn.local");
            var packet = new MdnsPacket { Flags = (ushort)(MdnsPacket.ResponseFlag | MdnsPacket.AuthoritativeFlag) };
            packet.Answers.Add(new PtrRecord(MdnsPacket.EncodeName(Service), new DnsRecord(instance)) { Ttl = 120 });
            packet.AdditionalRecords.Add(new SrvRecord(instance, (ushort)Port, host) { Ttl = 120 });
            var txt = new TxtRecord(instance) { Ttl = 120 };
            // The TXT record carries only these two keys, where a real Apple TV's record holds
            // more, such as its model and build version.
            txt.Add("Name", Name);
            txt.Add("UniqueIdentifier", UniqueId);
            packet.AdditionalRecords.Add(txt);
            packet.AdditionalRecords.Add(new ARecord(host, address) { Ttl = 120 });
            return packet.Encode();
        }

        /// <summary>
        /// Takes one key=value line and sends the state message it belongs to, to every verified
        /// controller. Returns an error text, or null.
        /// </summary>
        public string Apply(string line)
        {
            var split = line.IndexOf('=');
            if (split <= 0)
            {
                return "error: expected key=value";
            }
            var key = line.Substring(0, split).Trim().ToLowerInvariant();
            var value = line.Substring(split + 1).Trim();
            Proto message;
            try
            {
                message = StateMessage(key, value);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException)
            {
                return "error: " + ex.Message;
            }
            if (message == null)
            {
                return "error: unknown key " + key;
            }
            lock (sessions)
            {
                sessions.ForEach(s => s.SendUpdate(message));
            }
            return null;
        }

        /// <summary>
        /// A seek only moves the stored position, and no update goes to controllers until the next
        /// typed line. A real Apple TV reports the new playback state by itself.
        /// </summary>
        internal void Seek(double position)
        {
            lock (state)
            {
                elapsedBase = position;
                playingSince = DateTime.UtcNow;
            }
        }

        private double Elapsed()
        {
            return elapsedBase + (Get("state") == "playing" ? (DateTime.UtcNow - playingSince).TotalSeconds : 0);
        }

        private string Get(string key)
        {
            string value;
            return state.TryGetValue(key, out value) ? value : null;
        }

        private double? Number(string key)
        {
            var text = Get(key);
            return text == null ? (double?)null : double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }

        private Proto StateMessage(string key, string value)
        {
            lock (state)
            {
                if (key == "state" || key == "elapsed")
                {
                    elapsedBase = key != "elapsed" ? Elapsed() : value.Length == 0 ? 0 : double.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                    playingSince = DateTime.UtcNow;
                }
                if (value.Length == 0)
                {
                    state.Remove(key);
                }
                else
                {
                    state[key] = value;
                }
                switch (key)
                {
                    case "state":
                    case "commands":
                        return Envelope(4, SetState());
                    case "title":
                    case "artist":
                    case "album":
                    case "radio":
                    case "artwork":
                    case "media":
                    case "duration":
                    case "elapsed":
                    case "rate":
                        return Envelope(56, new Proto(60).Add(1, ContentItem()));
                    case "player":
                        return Envelope(47, new Proto(51).Add(1, new Proto().Add(2, Client(value))));
                    case "removeplayer":
                        return Envelope(54, new Proto(58).Add(1, new Proto().Add(2, Client(value))));
                    case "client":
                        return Envelope(55, new Proto(59).Add(1, Client(value)));
                    case "keyboard":
                    case "keyboardtext":
                        return Envelope(23, new Proto(28).Add(1, KeyboardState(Get("keyboard") ?? "begin"))
                            .Add(3, new Proto().Add(1, Get("keyboardtext") ?? string.Empty)));
                }
                state.Remove(key);
                return null;
            }
        }

        private static Proto Envelope(int type, Proto payload)
        {
            return new Proto().Add(1, type).Add(2, Guid.NewGuid().ToString().ToUpperInvariant()).Add(payload.MessageTag(), payload);
        }

        private static Proto Client(string bundleId)
        {
            return new Proto().Add(2, bundleId);
        }

        private static int KeyboardState(string text)
        {
            switch (text)
            {
                case "begin": return 2;
                case "change": return 4;
                case "end": return 5;
                default: return int.Parse(text);
            }
        }

        private Proto SetState()
        {
            var message = new Proto(9);
            if (Get("commands") != null)
            {
                var list = new Proto();
                foreach (var entry in Get("commands").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    var parts = entry.Trim().Split(':');
                    var command = new Proto().Add(1, (int)Enum.Parse<ControlMessage.KeyCode>(parts[0], true));
                    list.Add(1, parts.Length > 1 ? command.Add(2, parts[1] == "on") : command);
                }
                message.Add(2, list);
            }
            if (Get("title") != null || Get("duration") != null)
            {
                message.Add(1, new Proto().Add(1, Get("album")).Add(2, Get("artist")).Add(3, Number("duration"))
                    .Add(4, Elapsed()).Add(9, Get("title")));
                message.Add(3, new Proto().Add(2, ContentItem()));
            }
            return Get("state") == null ? message : message.Add(6, PlaybackState(Get("state")));
        }

        private static int PlaybackState(string text)
        {
            switch (text)
            {
                case "playing": return 1;
                case "paused": return 2;
                case "stopped": return 3;
                default: throw new FormatException("state is playing, paused or stopped");
            }
        }

        private Proto ContentItem()
        {
            var media = Get("media");
            var metadata = new Proto()
                .Add(1, Get("title")).Add(6, Get("album")).Add(7, Get("artist")).Add(14, Number("duration"))
                .Add(27, Get("state") == "playing").Add(35, Elapsed()).Add(52, Get("radio"))
                .Add(64, media == null ? (object)null : media == "video" ? 2 : media == "audio" ? 1 : int.Parse(media))
                .Add(70, Get("artwork"));
            if (Number("rate").HasValue)
            {
                metadata.Add(39, (float)Number("rate").Value);
            }
            return new Proto().Add(1, "item-1").Add(2, metadata);
        }
    }
}
