/*
 * Round-trips data through the library's codecs without any network: the TLV record splitter, the
 * length-prefixed tagged-message writer and decoder, and the mDNS packet encoder and decoder, plus
 * a licence check that must refuse the keys it is given. Each test builds its input in memory,
 * encodes it, decodes the result and compares fields, so a failure points at one codec. The
 * decoder tests also pass lengths shorter than the buffer to show that reading stops at the given
 * limit.
 */
using System.Collections.Generic;
using System.Linq;
using garbevo;
using Xunit;

namespace Tests
{
    /// <summary>The TLV, tagged-message and mDNS codecs.</summary>
    public class CodecTests
    {
        [Fact]
        public void TlvSplitsARecordOver255BytesAndJoinsItBack()
        {
            // Byte values 0..255 and then 0..43, because the cast wraps, give 300 bytes, more than
            // one TLV item can carry.
            var big = Enumerable.Range(0, 300).Select(i => (byte)i).ToArray();
            var records = new List<TaggedRecord>
            {
                new TaggedRecord { TypeCode = 6, Length = 1, Data = new byte[] { 3 } },
                new TaggedRecord { TypeCode = 5, Length = big.Length, Data = big }
            };
            var bytes = SegmentCodec.SerializeRecords(records);
            // The one-byte record takes type, length and data, which is 3 bytes. The 300-byte
            // record is split into a 255-byte item (2 + 255 = 257) and a 45-byte item (2 + 45 =
            // 47), so the total is 307.
            Assert.Equal(3 + 257 + 47, bytes.Length);
            // Parsing joins the two type-5 items back into one record, which is why only two
            // records come out and the type-5 length is 300 again.
            var parsed = SegmentCodec.ParseRecords(bytes);
            Assert.Equal(2, parsed.Count);
            Assert.Equal(big, parsed.Find(r => r.TypeCode == 5).Data);
            Assert.Equal(300, parsed.Find(r => r.TypeCode == 5).Length);
        }

        [Fact]
        public void DeviceMessageWithNestedPayloadRoundTrips()
        {
            var message = new DeviceMessage
            {
                Kind = DeviceMessage.MessageKind.CRYPTO_PAIRING,
                Identifier = "ID-1",
                Timestamp = 300,
                Payload = new CryptoPairingMessage { PairingData = new byte[] { 6, 1, 1 }, Status = 0, IsRetrying = true, IsUsingSystemPairing = false, State = 3 }
            };
            // The type check on the payload shows the decoder rebuilt the nested pairing message
            // as its own class and not just as raw bytes.
            var decoded = RoundTrip(message);
            Assert.Equal(DeviceMessage.MessageKind.CRYPTO_PAIRING, decoded.Kind);
            Assert.Equal("ID-1", decoded.Identifier);
            Assert.Equal(300UL, decoded.Timestamp);
            var pairing = Assert.IsType<CryptoPairingMessage>(decoded.Payload);
            Assert.Equal(new byte[] { 6, 1, 1 }, pairing.PairingData);
            Assert.Equal(3, pairing.State);
            Assert.True(pairing.IsRetrying);
            Assert.False(pairing.IsUsingSystemPairing);

            // A device-info payload with the default empty Path, then a field after it.
            var info = RoundTrip(new DeviceMessage { Kind = DeviceMessage.MessageKind.DEVICE_INFO, Payload = new DeviceInfoMessage { Name = "Den" }, UniqueIdentifier = "U-1" });
            Assert.Equal("Den", Assert.IsType<DeviceInfoMessage>(info.Payload).Name);
            Assert.Equal("U-1", info.UniqueIdentifier);
            var name = RoundTrip(new DeviceMessage { Kind = DeviceMessage.MessageKind.GET_KEYBOARD_SESSION, Payload = new DeviceNameMessage { DeviceName = "Den" } });
            Assert.Equal("Den", Assert.IsType<DeviceNameMessage>(name.Payload).DeviceName);
        }

        /// <summary>
        /// Sizes the buffer as the varint length prefix plus the message body, so the writer fills
        /// it exactly and the decoder reads the prefix before merging the body into a fresh
        /// message.
        /// </summary>
        private static DeviceMessage RoundTrip(DeviceMessage message)
        {
            int size = message.ComputeSize();
            var bytes = new byte[VarintCodec.SizeOfLength(size) + size];
            new FrameWriter(bytes, 0, bytes.Length).Write(message);
            var decoded = new DeviceMessage();
            new FrameDecoder(bytes, 0, bytes.Length).ReadMessage(decoded);
            return decoded;
        }

        [Fact]
        public void DecoderStopsAtTheFrameLimitAndRejectsOverruns()
        {
            // Field 2 (string) claims 5 bytes but the frame holds 2.
            var truncated = new byte[] { 0x12, 0x05, 0x41, 0x42 };
            // 0x12 is field 2 with the length-delimited wire type. Its length byte of 5 exceeds
            // the two bytes that follow, so MergeFrom throws rather than reading past the array.
            Assert.Throws<BufferOverflowException>(() => new DeviceMessage().MergeFrom(new FrameDecoder(truncated, 0, truncated.Length)));
            // Bytes past the given length are not read: field 4 (Index) lies outside.
            var frame = new byte[] { 0x08, 0x01, 0x20, 0x07 };
            var message = new DeviceMessage();
            // The decoder is limited to the first 2 bytes, 0x08 0x01, which is field 1 with value
            // 1. The 0x20 0x07 pair after them is never read, and the later fields keep their
            // defaults.
            message.MergeFrom(new FrameDecoder(frame, 0, 2));
            Assert.Equal(0, message.ErrorCode);
            Assert.Equal((DeviceMessage.MessageKind)1, message.Kind);
        }

        [Fact]
        public void MdnsAnnouncementDecodesToNameAddressAndPort()
        {
            var instance = MdnsPacket.EncodeName("Den._mediaremotetv._tcp.local");
            var host = MdnsPacket.EncodeName("den.local");
            // Builds a response the way a device announces itself: a PTR answer that names the
            // instance, with SRV, TXT and A records for that instance as additional records.
            var packet = new MdnsPacket { Flags = MdnsPacket.ResponseFlag };
            packet.Answers.Add(new PtrRecord(MdnsPacket.EncodeName("_mediaremotetv._tcp.local"), new DnsRecord(instance)));
            packet.AdditionalRecords.Add(new SrvRecord(instance, 49152, host));
            var txt = new TxtRecord(instance);
            txt.Add("Name", "Den");
            packet.AdditionalRecords.Add(txt);
            packet.AdditionalRecords.Add(new ARecord(host, new byte[] { 127, 0, 0, 9 }));
            var bytes = packet.Encode();

            var decoded = new MdnsPacket();
            Assert.True(decoded.Decode(bytes, (ushort)bytes.Length));
            // Lookups start from the service type and follow the PTR to the instance name. From
            // the instance they find the text attributes, the A record's address and the SRV port.
            var targets = decoded.GetPointerTargets("_mediaremotetv._tcp.local");
            Assert.Equal(new[] { "Den._mediaremotetv._tcp.local" }, targets);
            Assert.Equal("Den", decoded.GetTextAttributes(targets[0])["Name"]);
            Assert.Equal("127.0.0.9", decoded.GetAddress(targets[0]).ToString());
            Assert.Equal(49152, decoded.GetPort(targets[0]));
            // A length one byte short leaves the last record incomplete, and Decode reports false.
            Assert.False(new MdnsPacket().Decode(bytes, (ushort)(bytes.Length - 1)));

            // A record of a type the decoder does not read (host info, 13) is counted and skipped.
            var withHostInfo = bytes.Concat(new byte[] { 0, 0, 13, 0, 1, 0, 0, 0, 120, 0, 2, 1, 0x41 }).ToArray();
            // Raises the low byte of the additional-record count in the DNS header, so the decoder
            // expects the appended record: an empty name, type 13, class 1, TTL 120 and two data
            // bytes.
            withHostInfo[11]++;
            var decodedWithHostInfo = new MdnsPacket();
            Assert.True(decodedWithHostInfo.Decode(withHostInfo, (ushort)withHostInfo.Length));
            // The port still resolves, so skipping the unread record left the records before it
            // intact.
            Assert.Equal(49152, decodedWithHostInfo.GetPort(targets[0]));
        }

        [Fact]
        public void LicenceCheckRefusesAWrongKey()
        {
            // A key in the grouped form and an empty key must both be refused for this serial and
            // name.
            Assert.False(LicenceVerifier.VerifyLicence("1A2B3C4D", "Living Room", "ACEG-JLNP-RTVX-BDFH-ACEG-JLNP-RTVX-BDFH"));
            Assert.False(LicenceVerifier.VerifyLicence("1A2B3C4D", "Living Room", string.Empty));
        }
    }
}
