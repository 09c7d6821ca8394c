/*
 * Defines the shared data shapes: a per-device record that AppleTvManager fills from the config
 * file and updates from mDNS announcements, several fixed-size value structs, a four-method
 * message contract, and DNS record type codes.
 */
using System.Security.Cryptography;
using System.Net.Sockets;

using Crestron.SimplSharp;

namespace garbevo
{
  /// <summary>
  /// One record per configured device. The manager's dictionary stores the same instance that
  /// FindDevice hands out, so address updates made there are seen by every holder.
  /// </summary>
  internal sealed class AppleTvDevice
  {
    public string DeviceName;

    public string UniqueId;

    public string PairingId;

    public byte[] PublicKey;

    public string LicenceKey;

    public IPAddress Address;

    public ushort Port;

    /// <summary>
    /// AppleTvManager invokes this with the new address and port after both fields are updated,
    /// while its lock is still held.
    /// </summary>
    public AddressChangedHandler AddressChanged;
    public delegate void AddressChangedHandler(IPAddress address, ushort port);
  }

  internal struct Vector16<T0>
  {
    public T0 Field1;
    public T0 Field2;
    public T0 Field3;
    public T0 Field4;
    public T0 Field5;
    public T0 Field6;
    public T0 Field7;
    public T0 Field8;
    public T0 Field9;
    public T0 Field10;
    public T0 Field11;
    public T0 Field12;
    public T0 Field13;
    public T0 Field14;
    public T0 Field15;
    public T0 Field16;
  }

  internal struct Vector8<T0>
  {
    public T0 Field1;
    public T0 Field2;
    public T0 Field3;
    public T0 Field4;
    public T0 Field5;
    public T0 Field6;
    public T0 Field7;
    public T0 Field8;
  }

  internal struct HandleQuad
  {
    public IntVector10 First;
    public IntVector10 Second;
    public IntVector10 Third;
    public IntVector10 Fourth;
  }

  internal struct HandleSet
  {
    public IntVector10 First;
    public IntVector10 Second;
    public IntVector10 Third;
    public IntVector10 Fourth;
  }

  internal struct HandleTriple
  {
    public IntVector10 First;
    public IntVector10 Second;
    public IntVector10 Third;
  }

  internal struct HandleQuartet
  {
    public IntVector10 First;
    public IntVector10 Second;
    public IntVector10 Third;
    public IntVector10 Fourth;
  }

  internal interface IMessage
  {
    int MessageTag();

    int ComputeSize();

    void WriteTo(FrameWriter writer);

    void MergeFrom(FrameDecoder reader);
  }
  /// <summary>
  /// The values match the standard DNS resource record type codes; for example, A is 1 and SRV is
  /// 33.
  /// </summary>
  internal enum DnsRecordType : int
  {
    A = 0x0001,
    Ptr = 0x000c,
    Txt = 0x0010,
    Aaaa = 0x001c,
    Srv = 0x0021,
    Nsec = 0x002f,
    Opt = 0x0029,
    Any = 0x00ff,
  }
}
