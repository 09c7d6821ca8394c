/*
 * Defines protobuf-style message classes plus HMAC, assertion and exception helpers. TouchEvent
 * and PairMessage follow the Message contract. MessageTag gives the message's own field number,
 * ComputeSize the encoded length, and MergeFrom reads fields until a zero field number, while
 * WriteTo writes fields in the same order ComputeSize counts them. HmacSha512 builds HMAC on
 * HashBase.ComputeHash, and the exception classes share BufferOverflowException as their root.
 */
using System;
using System.Runtime.CompilerServices;
using Crestron.SimplSharp;

namespace garbevo
{
    #region Touch event
    internal sealed partial class TouchEvent : Message
    {
        #region Constants

        private static readonly int Tag;

        #endregion

        #region Public Fields

        /// <summary>
        /// Touch position, written as double field 1.
        /// </summary>
        public double X;

        public double Y;

        /// <summary>
        /// Encoded by its integer value as enum field 3.
        /// </summary>
        public TouchPhase Phase;

        /// <summary>
        /// Written as int32 field 4.
        /// </summary>
        public int Finger;

        #endregion

        #region Static Constructor

        static TouchEvent()
        {
            // The touch event's field number in TouchPayload.
            Tag = 2;
        }

        #endregion

        #region Methods

        [SpecialName]

        public override int MessageTag()
        {
            return Tag;
        }

        /// <summary>
        /// Sums the four fields with the same field numbers and flags as WriteTo, so the two must
        /// be changed together.
        /// </summary>
        public override int ComputeSize()
        {
            int size = 0;

            size += base.SizeOfDouble(1, this.X, true);
            size += base.SizeOfDouble(2, this.Y, true);
            size += base.SizeOfEnum(3, (int)this.Phase, true);
            size += base.SizeOfInt32(4, this.Finger, true);

            return size;
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            while (true)
            {
                // Shifting out the low 3 wire-type bits leaves the field number. Any tag below 8,
                // including 0, gives field number 0 and ends the loop.
                uint fieldNumber = reader.ReadTag() >> 3;
                if (fieldNumber == 0u)
                {
                    return;
                }
                // Field numbers are matched through the WireTag names. Any number without a case
                // is skipped so the reader stays aligned with the next field.
                switch ((WireTag)fieldNumber)
                {
                    case WireTag.relativeX:
                        this.X = reader.ReadDouble();
                        continue;
                    case WireTag.relativeY:
                        this.Y = reader.ReadDouble();
                        continue;
                    case WireTag.contactState:
                        this.Phase = (TouchPhase)reader.ReadEnum();
                        continue;
                    case WireTag.identification:
                        this.Finger = reader.ReadInt32();
                        continue;
                    default:
                        reader.SkipField();
                        continue;
                }
            }
        }

        /// <summary>
        /// Writes fields 1 to 4 in the order ComputeSize counts them.
        /// </summary>
        public override void WriteTo(FrameWriter writer)
        {
            this.WriteDouble(writer, 1, this.X, true);
            this.WriteDouble(writer, 2, this.Y, true);
            this.WriteEnum(writer, 3, (int)this.Phase, true);
            this.WriteInt32(writer, 4, this.Finger, true);
        }

        #endregion
    }
    #endregion

    /// <summary>
    /// This class implements FIPS-198 HMAC over the SHA-512 hash.
    /// </summary>
    internal sealed class HmacSha512 : HashBase
    {
        public HmacSha512()
        {

        }

        /// <summary>
        /// Method to calculate the HMAC.
        /// </summary>
        /// <param name="key">Key for calculating the HMAC</param>
        /// <param name="message">Input block for calculating the HMAC</param>
        public byte[] ComputeHmac(byte[] key, byte[] message)
        {
            // Uses a 128-byte block. Keys longer than 128 bytes are hashed first, and any key
            // shorter than 128 bytes, hashed or not, is then zero-padded to 128.
            int blockSize = 128;

            byte[] innerPad = new byte[blockSize];
            byte[] outerPad = new byte[blockSize];
            if (key.Length > blockSize)
            {
                key = HashBase.ComputeHash(key);
            }
            if (key.Length < blockSize)
            {
                // Array.Resize allocates a new array, so the caller's key array is left unchanged.
                Array.Resize<byte>(ref key, blockSize);
            }
            for (int i = 0; i < blockSize; i++)
            {
                // 54 and 92 are the HMAC inner and outer pad bytes, 0x36 and 0x5C.
                innerPad[i] = 54;
                outerPad[i] = 92;
            }
            for (int j = 0; j < key.Length; j++)
            {
                innerPad[j] ^= key[j];
                outerPad[j] ^= key[j];
            }
            // The result is H(outerPad || H(innerPad || message)), with each pad already XORed
            // with the key.
            return HashBase.ComputeHash(ByteArrays.Concat(outerPad, HashBase.ComputeHash(ByteArrays.Concat(innerPad, message))));
        }
    }
    #region Pair message

    /// <summary>
    /// Message made of two nested PartMessage values written as fields 1 and 2. Both must be set
    /// before ComputeSize or WriteTo, which dereference them.
    /// </summary>
    internal sealed class PairMessage : Message
    {
        #region Constants

        /// <summary>
        /// Never assigned, so it keeps the default 0, which MessageTag returns.
        /// </summary>
        private static readonly int nonceMessageTagSize;

        #endregion

        #region Public Fields

        public PartMessage First;

        public PartMessage Second;

        #endregion

        #region Static Constructor

        static PairMessage()
        {

        }

        #endregion

        #region Methods

        [SpecialName]

        public override int MessageTag()
        {
            return nonceMessageTagSize;
        }

        public override int ComputeSize()
        {
            int size = 0;

            // Each part counts a key varint from its MessageTag shifted left 3, a length varint
            // and the body itself. Each part's ComputeSize is evaluated twice here.
            size = size + VarintCodec.SizeOfLength(this.First.MessageTag() << 3) + VarintCodec.SizeOfLength(this.First.ComputeSize())
                + this.First.ComputeSize();
            size = size + VarintCodec.SizeOfLength(this.Second.MessageTag() << 3) + VarintCodec.SizeOfLength(this.Second.ComputeSize())
                + this.Second.ComputeSize();

            return size;
        }

        public override void MergeFrom(FrameDecoder reader)
        {
            while (true)
            {
                uint fieldNumber = reader.ReadTag() >> 3;
                if (fieldNumber == 0u)
                {
                    return;
                }
                switch (fieldNumber)
                {
                    case 1:
                        // A repeated field 1 or 2 replaces the earlier part instead of merging
                        // into it.
                        this.First = new PartMessage();
                        reader.ReadMessage(this.First);
                        continue;
                    case 2:
                        this.Second = new PartMessage();
                        reader.ReadMessage(this.Second);
                        continue;
                    default:
                        reader.SkipField();
                        continue;
                }
            }
        }

        public override void WriteTo(FrameWriter writer)
        {
            this.WriteMessage(writer, 1, this.First, false);
            this.WriteMessage(writer, 2, this.Second, false);
        }

        #endregion
    }
    #endregion


    #region Assertions

    internal static class Assertions
    {
        /// <summary>
        /// Throws InvalidOperationException with the given message appended when condition is
        /// false, and returns silently otherwise.
        /// </summary>
        public static void Check(bool condition, string message)
        {
            if (!condition)
            {
                throw new InvalidOperationException("An assertion in Chaos.Crypto failed " + message);
            }
        }
    }
    #endregion

    #region Exceptions
    /// <summary>
    /// Shared base of the protobuf tag and wire-type exceptions and of the tag mismatch in
    /// AeadCipher.Open, so one catch of this type handles all of them.
    /// </summary>
    internal class BufferOverflowException : Exception
    {
        public BufferOverflowException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// Carries only a message; being a BufferOverflowException, it is caught by handlers for that
    /// type.
    /// </summary>
    internal sealed class ProtobufTagException : BufferOverflowException
    {
        public ProtobufTagException(string message) : base(message)
        {
        }
    }
    #endregion
}
