/*
 * Carries a single device name as message 29, whose only field also uses number 29. The size, read
 * and write paths all name that field, and MergeFrom skips every other field it meets.
 */
namespace garbevo
{
    internal sealed class DeviceNameMessage : Message
    {
        /// <summary>
        /// Starts as an empty string rather than null, so sizing or writing an unset message still
        /// has a string to work with.
        /// </summary>
        public string DeviceName = string.Empty;

        private static readonly int Tag = 29;

        public override int MessageTag()
        {
            return Tag;
        }

        public override int ComputeSize()
        {
            var num = 0;
            num += SizeOfString(29, DeviceName, true);
            return num;
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            uint num;
            while ((num = reader.ReadTag() >> 3) != 0u)
            {
                if (num == 29u)
                {
                    DeviceName = reader.ReadString();
                }
                else
                {
                    reader.SkipField();
                }
            }
        }

        public override void WriteTo(FrameWriter writer)
        {
            this.WriteString(writer, 29, DeviceName, true);
        }
    }
}
