// Stand-in for an Apple TV: a message of any fields, written with the project's own codec, for
// the replies and state updates the device sends.
using System.Collections.Generic;
using System.Linq;
using garbevo;

namespace AppleTvStandIn
{
    internal sealed class Proto : Message
    {
        private readonly int tag;
        private readonly List<KeyValuePair<int, object>> fields = new List<KeyValuePair<int, object>>();

        public Proto(int tag = 0)
        {
            this.tag = tag;
        }

        /// <summary>Adds a field; null values are left out.</summary>
        public Proto Add(int field, object value)
        {
            if (value != null)
            {
                fields.Add(new KeyValuePair<int, object>(field, value));
            }
            return this;
        }

        public override int MessageTag()
        {
            return tag;
        }

        public override int ComputeSize()
        {
            return fields.Sum(f => Size(f.Key, f.Value));
        }

        private int Size(int field, object value)
        {
            switch (value)
            {
                case string s: return SizeOfString(field, s, false);
                case double d: return SizeOfDouble(field, d, false);
                case float x: return SizeOfFloat(field, x, false);
                case bool b: return SizeOfBool(field, b, false);
                case int i: return SizeOfInt32(field, i, false);
                case byte[] bytes: return SizeOfBytes(field, bytes, false);
                default: return SizeOfMessage(field, (Message)value, false);
            }
        }

        public override void WriteTo(FrameWriter writer)
        {
            foreach (var f in fields)
            {
                switch (f.Value)
                {
                    case string s: WriteString(writer, f.Key, s, false); break;
                    case double d: WriteDouble(writer, f.Key, d, false); break;
                    case float x: WriteFloat(writer, f.Key, x, false); break;
                    case bool b: WriteBool(writer, f.Key, b, false); break;
                    case int i: WriteInt32(writer, f.Key, i, false); break;
                    case byte[] bytes: WriteBytes(writer, f.Key, bytes, false); break;
                    default: WriteMessage(writer, f.Key, (Message)f.Value, false); break;
                }
            }
        }

        /// <summary>
        /// Every field is skipped, so a Proto always reads back empty, unlike a decoded message,
        /// which keeps its fields; it only serves to build outgoing messages.
        /// </summary>
        public override void MergeFrom(FrameDecoder reader)
        {
            reader.SkipRemainingFields();
        }
    }
}
