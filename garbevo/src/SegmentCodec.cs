/*
 * Converts between a byte stream of type, length and value segments and a list of records keyed by
 * type code. Parsing walks the bytes with a three-state machine and merges segments that share a
 * type into one record, keeping records in order of first appearance. Serializing splits each
 * record's data into segments of at most 255 bytes so that each length fits in one byte. ArrayUtil
 * compares byte arrays by content.
 */
using System;
using System.Collections.Generic;

namespace garbevo
{
    internal static class ArrayUtil
    {
        /// <summary>
        /// Throws if either array is null. The same reference counts as equal without scanning;
        /// otherwise the lengths and then every byte must match.
        /// </summary>
        internal static bool AreEqual(byte[] a, byte[] b)
        {
            if (a == null || b == null)
            {
                throw new ArgumentNullException();
            }

            if (a == b)
            {
                return true;
            }

            if (a.Length != b.Length)
            {
                return false;
            }

            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != b[i])
                {
                    return false;
                }
            }

            return true;
        }
    }

    internal sealed class TaggedRecord
    {
        public int TypeCode;
        public int Length;
        public byte[] Data;

        public TaggedRecord()
        { }

        /// <summary>
        /// Writes the type as two hex digits, the length as four decimal digits, then each data
        /// byte in hex, for example "Type: 0x05, (0002): 0x01 0xFF".
        /// </summary>
        public override string ToString()
        {
            var string_result = string.Format("Type: 0x{0:X2}, ({1:D4}):", TypeCode, Length);
            foreach (byte _byte in Data)
            {
                string_result += string.Format(" 0x{0:X2}", _byte);
            }

            return string_result;
        }
    }

    internal static class SegmentCodec
    {
        /// <summary>
        /// Input 01 02 AA BB 01 01 CC yields one record of type 1 with length 3 and data AA BB CC.
        /// A trailing type byte with no length byte adds nothing, and a length running past the end
        /// of the input makes Array.Copy throw.
        /// </summary>
        public static List<TaggedRecord> ParseRecords(byte[] serializedData)
        {
            TaggedRecord record;
            var length = 0;
            var expectedType = 0;
            var state = ParseState.Start;
            var records = new List<TaggedRecord>();
            for (var index = 0; index < serializedData.Length; ++index)
            {
                switch (state)
                {
                    case ParseState.Start:
                        expectedType = serializedData[index];
                        state = ParseState.LengthType;
                        break;
                    case ParseState.LengthType:
                        length = serializedData[index];
                        state = ParseState.Value;
                        break;
                    case ParseState.Value:
                        // A later segment of a type already seen is appended to that record's data
                        // instead of starting a new record.
                        record = records.Find(item => item.TypeCode == expectedType);
                        if (record == null)
                        {
                            record = new TaggedRecord();
                            record.TypeCode = expectedType;
                            record.Length = length;
                            record.Data = new byte[length];
                            Array.Copy(serializedData, index, record.Data, 0, length);
                            records.Add(record);
                        }
                        else
                        {
                            var destinationArray = new byte[record.Data.Length + length];
                            Array.Copy(record.Data, 0, destinationArray, 0, record.Data.Length);
                            Array.Copy(serializedData, index, destinationArray, record.Data.Length, length);
                            record.Length += length;
                            record.Data = destinationArray;
                        }

                        // Skips the value bytes so that the loop's increment lands on the next
                        // type byte.
                        index += length - 1;
                        state = ParseState.Start;
                        break;
                }
            }

            return records;
        }

        /// <summary>
        /// 600 data bytes become two full segments of 2 + 255 bytes and one segment of 2 + 90
        /// bytes, 606 bytes in total. A record with empty data writes nothing.
        /// </summary>
        public static byte[] SerializeRecords(List<TaggedRecord> records)
        {
            var resultLength = 0;
            var length = 0;
            var remainder = 0;
            foreach (var record in records)
            {
                // The first pass sizes the output exactly, so the second pass can fill it without
                // resizing.
                remainder = record.Data.Length % 0xff;
                resultLength += remainder > 0 ? remainder + 2 : 0;
                resultLength += (record.Data.Length / 0xff) * (0xff + 2);
            }

            var serializedData = new byte[resultLength];
            var offset = 0;
            foreach (var record in records)
            {
                length = 0;
                var times = record.Data.Length / 0xff;
                remainder = record.Data.Length % 0xff;
                for (; times > 0; times--)
                {
                    // Only the low byte of the type code is written, so codes above 255 come back
                    // changed when parsed.
                    serializedData[offset++] = (byte)(record.TypeCode);
                    serializedData[offset++] = 0xff;
                    Array.Copy(record.Data, length, serializedData, offset, 0xff);
                    length += 0xff;
                    offset += 0xff;
                }

                if (remainder > 0)
                {
                    serializedData[offset++] = (byte)(record.TypeCode);
                    serializedData[offset++] = (byte)remainder;
                    Array.Copy(record.Data, length, serializedData, offset, remainder);
                    offset += remainder;
                }
            }

            return serializedData;
        }

        // Each segment is encoded as a type byte, a length byte and that many value bytes.
        // Segments of the same type are joined into one record.
        private enum ParseState
        {
            Start,

            LengthType,

            Value
        }
    }
}
