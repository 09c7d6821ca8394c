/*
 * Carries two 32-bit integers, an error code as field 1 and a device identifier as field 2, and
 * DeviceMessage nests it under field 12, matching its Tag.
 */
namespace garbevo
{
  internal sealed class DimensionsMessage : Message
  {
    private static readonly int Tag = 12;

    public int ErrorCode;

    public int DeviceIdentifier;

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int MessageTag() {
      return DimensionsMessage.Tag;
    }

    /// <summary>
    /// Sizes the same two fields, with the same flag, that WriteTo emits, so the two methods must
    /// change together.
    /// </summary>
    public override int ComputeSize() {
      int num = 0;
      num += base.SizeOfInt32(1, this.ErrorCode, false);
      return num + base.SizeOfInt32(2, this.DeviceIdentifier, false);
    }

    public override void MergeFrom(FrameDecoder reader) {
      uint num;
      while ((num = reader.ReadTag() >> 3) != 0u) {
        switch (num) {
        case 1u:
          // A missing field keeps the default 0, so an absent ErrorCode reads as zero.
          this.ErrorCode = reader.ReadInt32();
          break;
        case 2u:
          this.DeviceIdentifier = reader.ReadInt32();
          break;
        // Unknown fields are skipped rather than rejected, which leaves both values unchanged.
        default:
          reader.SkipField();
          break;
        }
      }
    }

    public override void WriteTo(FrameWriter writer) {
      base.WriteInt32(writer, 1, this.ErrorCode, false);
      base.WriteInt32(writer, 2, this.DeviceIdentifier, false);
    }
  }
}
