/*
 * Holds one optional 32-bit count as field 1, set to 1 on construction; MergeFrom reads it back
 * and skips every other field.
 */
using System;
using System.Linq;

namespace garbevo
{
  internal sealed class CountMessage : Message
  {
    private static readonly int Tag = 27;

    public int? Count;

    /// <summary>
    /// Returns 0 only when Count has been set to null, since the constructor sets it to 1.
    /// </summary>
    public int GetValueOrZero()
    {
      return this.Count ?? 0;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int MessageTag() {
      return Tag;
    }

    public override int ComputeSize() {
      int num = 0;
      num += base.SizeOfInt32(1, this.Count, true);
      return num;
    }

    public override void MergeFrom(FrameDecoder reader) {
      uint num;
      // The shift drops the three wire-type bits to leave the field number, and a zero tag ends
      // the loop.
      while ((num = reader.ReadTag() >> 3) != 0u) {
        if (num != 1u) {
          reader.SkipField();
        }
        else {
          this.Count = reader.ReadInt32();
        }
      }
    }

    public override void WriteTo(FrameWriter writer) {
      base.WriteInt32(writer, 1, this.Count, true);
    }

    public CountMessage()
    {
      this.Count = 1;
    }
  }
}
