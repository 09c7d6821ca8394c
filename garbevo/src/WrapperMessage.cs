namespace garbevo
{
  internal sealed class WrapperMessage : Message
  {
    private static readonly int Tag = 11;
    public EnvelopeMessage Inner;

    [global::System.Runtime.CompilerServices.SpecialName]
    public override int MessageTag() {
      return WrapperMessage.Tag;
    }

    /// <summary>
    /// Inner must be set before sizing or writing, and MergeFrom creates it only when field 1
    /// appears. The size adds key and length-prefix bytes to Inner's body size.
    /// </summary>
    public override int ComputeSize() {
      int innerSize = this.Inner.ComputeSize();
      return VarintCodec.SizeOfLength(this.Inner.MessageTag() << 3) + VarintCodec.SizeOfLength(innerSize) + innerSize;
    }

    public override void MergeFrom(FrameDecoder reader) {
      uint num;
      while ((num = reader.ReadTag() >> 3) != 0u) {
        if (num != 1u) {
          reader.SkipField();
        }
        else {
          this.Inner = new EnvelopeMessage();
          reader.ReadMessage(this.Inner);
        }
      }
    }

    public override void WriteTo(FrameWriter writer) {
      base.WriteMessage(writer, 1, this.Inner, false);
    }
  }
}
