/*
 * Defines an abstract base for messages that serialize themselves into a length-prefixed byte
 * array and read themselves back with MergeFrom. Each field is written as a tag built from its
 * field number and a WireType, then its value. Each SizeOfX helper has a WriteX counterpart that
 * writes the tag and value, so a subclass's ComputeSize and WriteTo are meant to call matching
 * pairs. Serialize calls ComputeSize first to size the buffer, then WriteTo to fill it.
 */
namespace garbevo
{
internal abstract class Message : IMessage
{
    /// <summary>
    /// Subclasses fill their fields from the decoder here, the reverse of WriteTo.
    /// </summary>
    public abstract void MergeFrom(FrameDecoder reader);

    protected Message()
    {
    }

    /// <summary>
    /// The base returns 0, and no other member in this class calls it.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public virtual int MessageTag()
    {
        return 0;
    }

    /// <summary>
    /// With the base's 0 and its empty WriteTo, Serialize yields only a length prefix that encodes
    /// a body size of 0.
    /// </summary>
    public virtual int ComputeSize()
    {
        return 0;
    }

    public virtual void WriteTo(FrameWriter writer)
    {
    }

    /// <summary>
    /// The reserved flag is not read here.
    /// </summary>
    public byte[] Serialize(bool reserved)
    {
        // Because the buffer is exactly prefix plus body, ComputeSize is expected to count the
        // same bytes that WriteTo writes.
        int size = ComputeSize();
        int prefixSize = VarintCodec.SizeOfLength(size);
        byte[] buffer = new byte[prefixSize + size];
        FrameWriter writer = new FrameWriter(buffer, 0, 0);
        // The body length is written as the prefix before any field, which is why its width was
        // taken from VarintCodec.SizeOfLength(size) above.
        writer.Write(size);
        WriteTo(writer);
        return buffer;
    }

    /// <summary>
    /// In every nullable size helper, a field is skipped only when omitIfEmpty is true and the
    /// value is null. With omitIfEmpty false the value must be set, since value.Value throws
    /// InvalidOperationException on null.
    /// </summary>
    public int SizeOfDouble(int fieldNumber, double? value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value.HasValue)
        {
            return VarintCodec.SizeOf(fieldNumber) + VarintCodec.SizeOf(value.Value);
        }
        return 0;
    }

    public int SizeOfFloat(int fieldNumber, float? value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value.HasValue)
        {
            return VarintCodec.SizeOf(fieldNumber) + VarintCodec.SizeOf(value.Value);
        }
        return 0;
    }

    public int SizeOfInt32(int fieldNumber, int? value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value.HasValue)
        {
            return VarintCodec.SizeOf(fieldNumber) + VarintCodec.SizeOfInt32(value.Value);
        }
        return 0;
    }

    public int SizeOfUInt32(int fieldNumber, int? value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value.HasValue)
        {
            return VarintCodec.SizeOf(fieldNumber) + VarintCodec.SizeOf((uint)value.Value);
        }
        return 0;
    }

    public int SizeOfUInt64(int fieldNumber, ulong? value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value.HasValue)
        {
            return VarintCodec.SizeOf(fieldNumber) + VarintCodec.SizeOf(value.Value);
        }
        return 0;
    }

    public int SizeOfEnum(int fieldNumber, int? value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value.HasValue)
        {
            return VarintCodec.SizeOf(fieldNumber) + VarintCodec.SizeOfInt32(value.Value);
        }
        return 0;
    }

    /// <summary>
    /// Writes a Fixed64 tag, so the value goes out in its fixed form rather than as a varint.
    /// </summary>
    public void WriteDouble(FrameWriter writer, int fieldNumber, double? value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value.HasValue)
        {
            writer.Write(fieldNumber, WireType.Fixed64);
            writer.Write(value.Value);
        }
        return;
    }

    public int SizeOfBool(int fieldNumber, bool? value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value.HasValue)
        {
            return VarintCodec.SizeOf(fieldNumber) + VarintCodec.SizeOf(value.Value);
        }
        return 0;
    }

    /// <summary>
    /// Null and empty strings are both treated as empty, so with omitIfEmpty true an empty string
    /// adds 0 bytes and WriteString writes nothing.
    /// </summary>
    public int SizeOfString(int fieldNumber, string value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || !string.IsNullOrEmpty(value))
        {
            return VarintCodec.SizeOf(fieldNumber) + VarintCodec.SizeOf(value);
        }
        return 0;
    }

    /// <summary>
    /// Counts only the value, with no field tag, to match WriteRawString.
    /// </summary>
    public int SizeOfRawString(string value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || !string.IsNullOrEmpty(value))
        {
            return VarintCodec.SizeOf(value);
        }
        return 0;
    }

    /// <summary>
    /// Only null counts as empty for messages, so a present message with no fields is still
    /// counted.
    /// </summary>
    public int SizeOfMessage(int fieldNumber, Message value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value != null)
        {
            return VarintCodec.SizeOf(fieldNumber) + VarintCodec.SizeOf((IMessage)value);
        }
        return 0;
    }

    /// <summary>
    /// An empty array is not null, so it is still counted and written under WriteBytes, unlike an
    /// empty string.
    /// </summary>
    public int SizeOfBytes(int fieldNumber, byte[] value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value != null)
        {
            return VarintCodec.SizeOf(fieldNumber) + VarintCodec.SizeOf(value);
        }
        return 0;
    }

    /// <summary>
    /// Uses the LengthDelimited wire type, as WriteMessage and WriteBytes do.
    /// </summary>
    public void WriteString(FrameWriter writer, int fieldNumber, string value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || !string.IsNullOrEmpty(value))
        {
            writer.Write(fieldNumber, WireType.LengthDelimited);
            writer.Write(value);
        }
        return;
    }

    /// <summary>
    /// Writes the value without any field tag. The caller has to place the tag, if one is needed.
    /// </summary>
    public void WriteRawString(FrameWriter writer, string value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || !string.IsNullOrEmpty(value))
        {
            writer.Write(value);
        }
        return;
    }

    public void WriteInt32(FrameWriter writer, int fieldNumber, int? value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value.HasValue)
        {
            writer.Write(fieldNumber, WireType.Varint);
            writer.WriteInt32(value.Value);
        }
        return;
    }

    public void WriteUInt32(FrameWriter writer, int fieldNumber, uint? value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value.HasValue)
        {
            writer.Write(fieldNumber, WireType.Varint);
            writer.Write(value.Value);
        }
        return;
    }

    public void WriteUInt64(FrameWriter writer, int fieldNumber, ulong? value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value.HasValue)
        {
            writer.Write(fieldNumber, WireType.Varint);
            writer.Write(value.Value);
        }
        return;
    }

    public void WriteEnum(FrameWriter writer, int fieldNumber, int? value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value.HasValue)
        {
            writer.Write(fieldNumber, WireType.Varint);
            writer.WriteEnum(value.Value);
        }
        return;
    }

    public void WriteFloat(FrameWriter writer, int fieldNumber, float? value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value.HasValue)
        {
            writer.Write(fieldNumber, WireType.Fixed32);
            writer.Write(value.Value);
        }
        return;
    }

    public void WriteBool(FrameWriter writer, int fieldNumber, bool? value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value.HasValue)
        {
            writer.Write(fieldNumber, WireType.Varint);
            writer.Write(value.Value);
        }
        return;
    }

    /// <summary>
    /// The nested message goes out under a LengthDelimited tag through the writer's IMessage
    /// overload, and SizeOfMessage counts it through the matching VarintCodec.SizeOf overload.
    /// </summary>
    public void WriteMessage(FrameWriter writer, int fieldNumber, Message value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value != null)
        {
            writer.Write(fieldNumber, WireType.LengthDelimited);
            writer.Write((IMessage)value);
        }
        return;
    }

    /// <summary>
    /// The array goes out under a LengthDelimited tag, as strings and nested messages do.
    /// </summary>
    public void WriteBytes(FrameWriter writer, int fieldNumber, byte[] value, bool omitIfEmpty)
    {
        if (!omitIfEmpty || value != null)
        {
            writer.Write(fieldNumber, WireType.LengthDelimited);
            writer.Write(value);
        }
        return;
    }
}
}
