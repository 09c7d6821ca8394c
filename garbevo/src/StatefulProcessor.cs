/*
 * Encodes and decodes a message whose only field, number 1, carries CurrentMode as an enum through
 * the shared Message base. ComputeSize and WriteTo both emit that one field, and MergeFrom reads
 * until tag 0, overwriting CurrentMode at each field 1 it meets.
 */
namespace garbevo
{
    internal sealed partial class StatefulProcessor : Message
    {
        /// <summary>
        /// Starts as Enabled until MergeFrom reads field 1.
        /// </summary>
        public ModeKind CurrentMode = ModeKind.Enabled;

        private static readonly int TagValue = 42;

        [global::System.Runtime.CompilerServices.SpecialName]
        public override int MessageTag()
        {
            return TagValue;
        }

        public override int ComputeSize()
        {
            int size = 0;
            size += this.SizeOfEnum(1, (int)this.CurrentMode, false);
            return size;
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            while (true)
            {
                // Shifting right by 3 drops the low three bits and leaves the field number, so
                // tags 8 and 10 both select case 1.
                switch (reader.ReadTag() >> 3)
                {
                    case 1: 
                    {
                        this.CurrentMode = (ModeKind) reader.ReadEnum();
                        break;
                    }
                    // Unmatched numbers go to reader.SkipField() and the loop continues, so other fields
                    // do not stop the read.
                    default: 
                    {
                        reader.SkipField();
                        break;
                    }

                    // A tag of 0 is the only way out of the loop, so reading stops only when the
                    // reader returns 0.
                    case 0: 
                    {
                        return;
                    }
                }
            }
        }

        public override void WriteTo(FrameWriter writer)
        {
            this.WriteEnum(writer, 1, (int)this.CurrentMode, false);
        }
    }

}
