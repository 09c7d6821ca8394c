/*
 * Implements the protobuf wire format over byte arrays. VarintCodec predicts encoded sizes,
 * FrameWriter writes keys, varints, little-endian fixed values and length-prefixed data, and
 * FrameDecoder reads them back. Messages plug in through IMessage: ComputeSize must match the
 * bytes WriteTo produces, because Write(IMessage) writes that size as the prefix. The decoder
 * keeps a moving limit. ReadMessage narrows it to a nested message's bytes, so that message's
 * MergeFrom stops where ReadTag returns 0, and then restores it. Every read and write is
 * bounds-checked and throws BufferOverflowException instead of running past the frame.
 */
using System;
using System.Text;

namespace garbevo
{
    /// <summary>
    /// Protobuf wire types, ORed into the low three bits of a field key.
    /// </summary>
    internal enum WireType
    {
        Varint = 0,
        Fixed64 = 1,
        LengthDelimited = 2,
        Fixed32 = 5
    }

    /// <summary>
    /// Sizes of varint-encoded values. SizeOf(int) is the size of a field key, SizeOfLength the size
    /// of a raw length.
    /// </summary>
    internal static class VarintCodec
    {
        public static int SizeOf(int fieldNumber)
        {
            // The wire type's low three bits never change the byte count. Field 15 gives 120, one
            // byte; field 16 gives 128, two bytes.
            return SizeOf((ulong)(uint)(fieldNumber << 3));
        }

        public static int SizeOf(uint value)
        {
            return SizeOf((ulong)value);
        }

        public static int SizeOf(ulong value)
        {
            int size = 1;
            // One byte per 7 bits: 300 shifts to 2, then to 0, giving 2.
            while ((value >>= 7) != 0)
            {
                size++;
            }
            return size;
        }

        public static int SizeOf(double value)
        {
            return 8;
        }

        public static int SizeOf(float value)
        {
            return 4;
        }

        public static int SizeOf(bool value)
        {
            return 1;
        }

        public static int SizeOf(string value)
        {
            int length = Encoding.UTF8.GetByteCount(value ?? string.Empty);
            // Null counts as empty, the same as FrameWriter.Write(string).
            return SizeOfLength(length) + length;
        }

        public static int SizeOf(IMessage value)
        {
            int length = value.ComputeSize();
            return SizeOfLength(length) + length;
        }

        public static int SizeOf(byte[] value)
        {
            return SizeOfLength(value.Length) + value.Length;
        }

        /// <summary>Negative values are sign-extended to ten bytes.</summary>
        public static int SizeOfInt32(int value)
        {
            // Matches WriteInt32, which sign-extends negatives to 64 bits and so always writes ten
            // bytes for them.
            return value < 0 ? 10 : SizeOf((ulong)value);
        }

        public static int SizeOfLength(int length)
        {
            // Goes through uint, matching FrameWriter.Write(int).
            return SizeOf((ulong)(uint)length);
        }
    }

    /// <summary>
    /// Reads protobuf fields from buffer[offset .. offset+length). Nested messages push a limit, and
    /// ReadTag returns 0 at the current limit.
    /// </summary>
    internal sealed class FrameDecoder
    {
        private readonly byte[] buffer;
        private int position;
        private int limit;
        /// <summary>
        /// Kept for SkipField, which takes the wire type from the key's low three bits.
        /// </summary>
        private uint lastTag;

        public FrameDecoder(byte[] buffer, int offset, int length)
        {
            this.buffer = buffer;
            position = offset;
            limit = offset + length;
        }

        /// <summary>Decodes the varint length prefix at offset; lengthSize gets its byte count.</summary>
        public static uint ReadLengthPrefix(byte[] buffer, int offset, out int lengthSize)
        {
            // A length of up to 32 bits takes at most 5 varint bytes. The window is also cut at
            // the buffer's end, so a longer run throws.
            var reader = new FrameDecoder(buffer, offset, Math.Min(5, buffer.Length - offset));
            uint value = (uint)reader.ReadVarint();
            // The number of bytes consumed. AC 02 gives 300 with lengthSize 2.
            lengthSize = reader.position - offset;
            return value;
        }

        public uint ReadTag()
        {
            if (position >= limit)
            {
                // End of the current limit, not only of the buffer, so a nested MergeFrom stops at
                // its own end.
                lastTag = 0;
                return 0;
            }
            lastTag = (uint)ReadVarint();
            if (lastTag >> 3 == 0)
            {
                // A non-zero key must also carry a non-zero field number.
                throw new ProtobufTagException("Invalid field number 0");
            }
            return lastTag;
        }

        /// <summary>Skips the value of the field whose key was read last.</summary>
        public void SkipField()
        {
            switch ((WireType)(lastTag & 7))
            {
                case WireType.Varint:
                    ReadVarint();
                    break;
                case WireType.Fixed64:
                    Advance(8);
                    break;
                case WireType.LengthDelimited:
                    Advance(ReadLength());
                    break;
                case WireType.Fixed32:
                    Advance(4);
                    break;
                // Group wire types 3 and 4 are not handled.
                default:
                    throw new ProtobufWireTypeException("Unsupported wire type " + (lastTag & 7));
            }
        }

        /// <summary>Skips every field up to the current limit.</summary>
        public void SkipRemainingFields()
        {
            while (ReadTag() != 0)
            {
                SkipField();
            }
        }

        public int ReadInt32()
        {
            return (int)ReadVarint();
        }

        public int ReadEnum()
        {
            return (int)ReadVarint();
        }

        public ulong ReadUInt64()
        {
            return ReadVarint();
        }

        public bool ReadBool()
        {
            return ReadVarint() != 0;
        }

        public double ReadDouble()
        {
            // Advance checks the bounds and moves first; ReadLittleEndian then copies the bytes
            // just behind position.
            Advance(8);
            return BitConverter.ToDouble(ReadLittleEndian(8), 0);
        }

        public float ReadFloat()
        {
            Advance(4);
            return BitConverter.ToSingle(ReadLittleEndian(4), 0);
        }

        public string ReadString()
        {
            int length = ReadLength();
            // The bounds are checked before decoding, which uses the bytes just passed.
            Advance(length);
            return Encoding.UTF8.GetString(buffer, position - length, length);
        }

        public byte[] ReadBytes()
        {
            int length = ReadLength();
            Advance(length);
            var bytes = new byte[length];
            Array.Copy(buffer, position - length, bytes, 0, length);
            return bytes;
        }

        /// <summary>Reads a length-prefixed nested message.</summary>
        public void ReadMessage(IMessage message)
        {
            int length = ReadLength();
            // A nested message may not claim more bytes than its parent has left.
            if (length > limit - position)
            {
                throw new BufferOverflowException("Nested message runs past its frame");
            }
            int outer = limit;
            limit = position + length;
            message.MergeFrom(this);
            // Jumps to the nested end even if MergeFrom stopped early, then restores the parent's
            // limit.
            position = limit;
            limit = outer;
        }

        /// <summary>Merges the whole remaining input, which has no length prefix.</summary>
        public void MergeRemaining(IMessage message)
        {
            // The limit is left unchanged, so this consumes up to the current limit.
            message.MergeFrom(this);
        }

        private ulong ReadVarint()
        {
            ulong value = 0;
            // At most ten bytes, shifts 0 through 63; an eleventh continuation byte throws.
            for (int shift = 0; shift < 64; shift += 7)
            {
                Advance(1);
                byte b = buffer[position - 1];
                value |= (ulong)(b & 0x7F) << shift;
                if ((b & 0x80) == 0)
                {
                    return value;
                }
            }
            throw new ProtobufTagException("Malformed varint");
        }

        private int ReadLength()
        {
            ulong length = ReadVarint();
            // Rejects lengths an int cannot hold, so later arithmetic never sees a negative
            // length.
            if (length > int.MaxValue)
            {
                throw new BufferOverflowException("Length out of range");
            }
            return (int)length;
        }

        private byte[] ReadLittleEndian(int count)
        {
            var bytes = new byte[count];
            Array.Copy(buffer, position - count, bytes, 0, count);
            if (!BitConverter.IsLittleEndian)
            {
                // Wire order is little-endian, so bytes are reversed only on big-endian hosts.
                Array.Reverse(bytes);
            }
            return bytes;
        }

        private void Advance(int count)
        {
            // Written as limit minus position, so a large count cannot overflow the addition.
            if (count > limit - position)
            {
                throw new BufferOverflowException("Read past the end of the frame");
            }
            position += count;
        }
    }

    /// <summary>Writes protobuf fields into buffer from offset, with length bytes of room.</summary>
    internal sealed class FrameWriter
    {
        private readonly byte[] buffer;
        private int position;
        private readonly int limit;

        public FrameWriter(byte[] buffer, int offset, int length)
        {
            this.buffer = buffer;
            position = offset;
            limit = offset + length;
        }

        public void Write(int fieldNumber, WireType wireType)
        {
            // Field number in the upper bits, wire type in the low three.
            WriteVarint((uint)(fieldNumber << 3) | (uint)wireType);
        }

        /// <summary>A raw varint, such as a length prefix.</summary>
        public void Write(int value)
        {
            // Cast through uint, so a negative value writes five bytes.
            WriteVarint((ulong)(uint)value);
        }

        public void Write(double value)
        {
            WriteLittleEndian(BitConverter.GetBytes(value));
        }

        public void Write(float value)
        {
            WriteLittleEndian(BitConverter.GetBytes(value));
        }

        public void Write(uint value)
        {
            WriteVarint(value);
        }

        public void Write(ulong value)
        {
            WriteVarint(value);
        }

        public void Write(bool value)
        {
            WriteVarint(value ? 1UL : 0UL);
        }

        public void Write(string value)
        {
            Write(Encoding.UTF8.GetBytes(value ?? string.Empty));
        }

        /// <summary>Length prefix, then the message body.</summary>
        public void Write(IMessage message)
        {
            // The prefix is ComputeSize's result, and the decoder trusts it to find the message's
            // end.
            Write(message.ComputeSize());
            message.WriteTo(this);
        }

        /// <summary>Length prefix, then the bytes.</summary>
        public void Write(byte[] value)
        {
            Write(value.Length);
            WriteRaw(value);
        }

        public void WriteInt32(int value)
        {
            // Sign-extends through long, so -1 takes ten bytes, as SizeOfInt32 predicts.
            WriteVarint((ulong)(long)value);
        }

        public void WriteEnum(int value)
        {
            WriteInt32(value);
        }

        /// <summary>The message body only, without a length prefix.</summary>
        public void WriteBody(IMessage message)
        {
            message.WriteTo(this);
        }

        private void WriteVarint(ulong value)
        {
            while (value > 0x7F)
            {
                // Low 7 bits with the continuation bit set: 300 writes AC, then 02.
                WriteByte((byte)(value | 0x80));
                value >>= 7;
            }
            WriteByte((byte)value);
        }

        private void WriteLittleEndian(byte[] bytes)
        {
            if (!BitConverter.IsLittleEndian)
            {
                // The array from GetBytes is reversed in place so the output is little-endian on
                // any host.
                Array.Reverse(bytes);
            }
            WriteRaw(bytes);
        }

        private void WriteRaw(byte[] bytes)
        {
            foreach (var b in bytes)
            {
                WriteByte(b);
            }
        }

        private void WriteByte(byte value)
        {
            if (position >= limit)
            {
                // Bytes written before the overflow stay in the buffer.
                throw new BufferOverflowException("Write past the end of the buffer");
            }
            buffer[position++] = value;
        }
    }
}
