/*
 * Holds plain data classes for DNS resource records. Names are raw encoded label bytes rather than
 * strings. Each subclass constructor fixes Type and sets Class to 1, the Internet class, except
 * OptRecord, which uses Class for the EDNS0 payload size. Ttl stays 0 unless it is set.
 */
using System.Collections.Generic;

namespace garbevo
{
    /// <summary>A DNS resource record; Name is a DNS-encoded label sequence with its trailing 0.</summary>
    internal class DnsRecord
    {
        public DnsRecord(byte[] name)
        {
            Name = name;
        }

        /// <summary>
        /// Only the constructor sets Name, and the array is stored as given.
        /// </summary>
        public byte[] Name { get; private set; }

        public DnsRecordType Type { get; set; }

        public ushort Class { get; set; }

        public uint Ttl { get; set; }
    }

    internal sealed class ARecord : DnsRecord
    {
        public ARecord(byte[] name, byte[] address) : base(name)
        {
            Type = DnsRecordType.A;
            Class = 1;
            Address = address;
        }

        public byte[] Address { get; private set; }

        public uint ToUInt32()
        {
            // Packs the four address bytes big-endian: {1, 2, 3, 4} gives 0x01020304. Address
            // needs at least four bytes.
            return (uint)(Address[0] << 24 | Address[1] << 16 | Address[2] << 8 | Address[3]);
        }
    }

    internal sealed class AaaaRecord : DnsRecord
    {
        public AaaaRecord(byte[] name, byte[] address) : base(name)
        {
            Type = DnsRecordType.Aaaa;
            Class = 1;
            Address = address;
        }

        public byte[] Address { get; private set; }
    }

    internal sealed class PtrRecord : DnsRecord
    {
        public PtrRecord(byte[] name, DnsRecord target) : base(name)
        {
            Type = DnsRecordType.Ptr;
            Class = 1;
            Target = target;
        }

        public DnsRecord Target { get; private set; }

        /// <summary>
        /// Settable separately from Target, which only the constructor sets.
        /// </summary>
        public byte[] TargetName { get; set; }
    }

    internal sealed class TxtRecord : DnsRecord
    {
        public TxtRecord(byte[] name) : base(name)
        {
            Type = DnsRecordType.Txt;
            Class = 1;
            Attributes = new Dictionary<string, string>();
        }

        public Dictionary<string, string> Attributes { get; private set; }

        public void Add(string key, string value)
        {
            // A repeated key overwrites the earlier value instead of adding a second one.
            Attributes[key] = value;
        }
    }

    internal sealed class SrvRecord : DnsRecord
    {
        public SrvRecord(byte[] name, ushort port, byte[] target) : base(name)
        {
            Type = DnsRecordType.Srv;
            Class = 1;
            Port = port;
            Target = target;
        }

        public ushort Priority { get; set; }

        public ushort Weight { get; set; }

        public ushort Port { get; private set; }

        /// <summary>
        /// Encoded name of the host that serves the port.
        /// </summary>
        public byte[] Target { get; private set; }
    }

    internal sealed class NsecRecord : DnsRecord
    {
        public NsecRecord(byte[] name, DnsRecord next) : base(name)
        {
            Type = DnsRecordType.Nsec;
            Class = 1;
        }

        public byte[] TypeBitmap { get; set; }
    }

    /// <summary>EDNS0 pseudo-record: Class carries the UDP payload size, Ttl the extended flags.</summary>
    internal sealed class OptRecord : DnsRecord
    {
        public OptRecord(byte[] name) : base(name)
        {
            Type = DnsRecordType.Opt;
            // 1440 is the advertised UDP payload size, placed in the Class field as EDNS0
            // requires.
            Class = 1440;
            // Zero extended RCODE, version and flags.
            Ttl = 0;
            Options = new List<OptOption>();
        }

        public List<OptOption> Options { get; private set; }
    }

    internal sealed class OptOption
    {
        public OptOption(ushort code, byte[] data)
        {
            Code = code;
            Data = data;
        }

        /// <summary>
        /// EDNS option code, paired with its raw data bytes.
        /// </summary>
        public ushort Code { get; private set; }

        public byte[] Data { get; private set; }
    }
}
