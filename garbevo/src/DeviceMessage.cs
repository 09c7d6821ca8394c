/*
 * Encodes and decodes the outer envelope that carries a kind, identifiers, an error code, an
 * optional timestamp and one nested payload message. ComputeSize and WriteTo visit the fields in
 * the same order and must stay in step, since the size must match the bytes written. The payload
 * is written under the field number returned by its own MessageTag, and MergeFrom maps those
 * numbers back to concrete classes, so a payload class's Tag and its case here must agree.
 */
using System;
using System.Linq;

namespace garbevo
{
  internal sealed partial class DeviceMessage : Message
  {
    private static readonly int Tag;
    /// <summary>
    /// Defaults to Command, so a new message is sized and written with that kind unless it is
    /// changed.
    /// </summary>
    public MessageKind Kind = MessageKind.Command;

    public string Identifier;

    public string AuthenticationToken;

    public string UniqueIdentifier;

    public int ErrorCode;

    public ulong? Timestamp;

    /// <summary>
    /// Must be non-null before ComputeSize or WriteTo, which call its MessageTag; decoding sets it
    /// only when a payload field is present.
    /// </summary>
    public Message Payload;

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int MessageTag() {
      return DeviceMessage.Tag;
    }

    public override int ComputeSize() {
      int num = 0;
      num += base.SizeOfEnum(1, (int)this.Kind, false);
      num += base.SizeOfString(2, this.Identifier, true);
      num += base.SizeOfString(3, this.AuthenticationToken, true);
      num += base.SizeOfInt32(4, this.ErrorCode, false);
      num += base.SizeOfUInt64(5, this.Timestamp, true);
      // Uses the payload's tag as its field number; for example, a DimensionsMessage payload is
      // sized as field 12.
      num += base.SizeOfMessage(this.Payload.MessageTag(), this.Payload, true);
      return num + base.SizeOfString(85, this.UniqueIdentifier, true);
    }

    public override void WriteTo(FrameWriter writer) {
      base.WriteEnum(writer, 1, (int)this.Kind, false);
      base.WriteString(writer, 2, this.Identifier, true);
      base.WriteString(writer, 3, this.AuthenticationToken, true);
      base.WriteInt32(writer, 4, this.ErrorCode, false);
      base.WriteUInt64(writer, 5, this.Timestamp, true);
      base.WriteMessage(writer, this.Payload.MessageTag(), this.Payload, true);
      // Field 85 is written last, after the payload, in the same order as the size sum.
      base.WriteString(writer, 85, this.UniqueIdentifier, true);
    }

    public override void MergeFrom(FrameDecoder reader) {
      uint num;
      // Repeated payload fields replace one another, so the last one read wins, and field numbers
      // with no case are skipped.
      while ((num = reader.ReadTag() >> 3) != 0u) {
        switch (num) {
        case 1:
          // The raw number is cast without a range check, so values outside the enum still decode.
          this.Kind = (MessageKind)reader.ReadEnum();
          break;
        case 2:
          this.Identifier = reader.ReadString();
          break;
        case 3:
          this.AuthenticationToken = reader.ReadString();
          break;
        case 4:
          this.ErrorCode = reader.ReadInt32();
          break;
        case 5:
          this.Timestamp = reader.ReadUInt64();
          break;
        case 20:
          this.Payload = new DeviceInfoMessage();
          reader.ReadMessage(this.Payload);
          break;
        case 39:
          this.Payload = new CryptoPairingMessage();
          reader.ReadMessage(this.Payload);
          break;
        case 6:
          this.Payload = new KeyMessage(default(ControlMessage.KeyCode));
          reader.ReadMessage(this.Payload);
          break;
        case 11:
          this.Payload = new WrapperMessage();
          reader.ReadMessage(this.Payload);
          break;
        case 12:
          this.Payload = new DimensionsMessage();
          reader.ReadMessage(this.Payload);
          break;
        case 16:
          this.Payload = new KeyMessage2();
          reader.ReadMessage(this.Payload);
          break;
        case 9:
          this.Payload = new PlaybackUpdate();
          reader.ReadMessage(this.Payload);
          break;
        case 33:
          this.Payload = new SkipMessage();
          reader.ReadMessage(this.Payload);
          break;
        case 34:
          this.Payload = new AppMessage();
          reader.ReadMessage(this.Payload);
          break;
        case 28:
          this.Payload = new KeyboardUpdate();
          reader.ReadMessage(this.Payload);
          break;
        case 29:
          this.Payload = new DeviceNameMessage();
          reader.ReadMessage(this.Payload);
          break;
        case 30:
          this.Payload = new ChannelMessage();
          reader.ReadMessage(this.Payload);
          break;
        case 51:
          this.Payload = new VolumeMessage();
          reader.ReadMessage(this.Payload);
          break;
        case 58:
          this.Payload = new AppLaunchUpdate();
          reader.ReadMessage(this.Payload);
          break;
        case 59:
          this.Payload = new ArtworkMessage();
          reader.ReadMessage(this.Payload);
          break;
        case 60:
          this.Payload = new ButtonMessage();
          reader.ReadMessage(this.Payload);
          break;
        case 85:
          this.UniqueIdentifier = reader.ReadString();
          break;
        default:
          reader.SkipField();
          break;
        }
      }
    }
  }
}
