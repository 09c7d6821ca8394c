/*
 * Holds independent cryptographic helpers that share no state. SHA-512 padding and block loading
 * feed Sha512Core's compression. FieldElement does arbitrary-size arithmetic with reduction and
 * fixed-width hex output. Hex decoding and byte concatenation are thin helpers. X25519 key
 * agreement and Ed25519 verify/sign wrap BouncyCastle's RFC 7748 and RFC 8032 classes. Ed25519
 * signing expects the 64-byte seed-plus-public-key layout that ExpandPrivateKey builds.
 */
using System;
using System.Numerics;
using Org.BouncyCastle.Math.EC.Rfc7748;
using Org.BouncyCastle.Math.EC.Rfc8032;

namespace garbevo
{
    /// <summary>
    /// SHA-512 (FIPS 180-4): padding and block loading around Sha512Core's compression function.
    /// Also the base of HmacSha512.
    /// </summary>
    internal class HashBase
    {
        public static byte[] ComputeHash(byte[] data)
        {
            // Makes room for the data, the 0x80 byte and the 16-byte length field. For example,
            // 111 bytes give (111 + 144) / 128 = 1 block, and 112 bytes give 2.
            int blocks = (data.Length + 17 + 127) / 128;
            var padded = new byte[blocks * 128];
            Array.Copy(data, padded, data.Length);
            // The marker byte right after the data. The bytes between it and the length field stay
            // zero.
            padded[data.Length] = 0x80;
            ulong bits = (ulong)data.Length * 8;
            for (int i = 0; i < 8; i++)
            {
                // Writes the bit length big-endian into the last 8 bytes. The upper 8 bytes of the
                // 16-byte length field stay zero.
                padded[padded.Length - 1 - i] = (byte)(bits >> (8 * i));
            }

            Vector8<ulong> state;
            Sha512Core.InitState(out state);
            var words = new ulong[16];
            for (int offset = 0; offset < padded.Length; offset += 128)
            {
                for (int i = 0; i < 16; i++)
                {
                    // Each block is read as sixteen big-endian 64-bit words.
                    words[i] = ReadUInt64(padded, offset + 8 * i);
                }
                var block = new Vector16<ulong>
                {
                    Field1 = words[0], Field2 = words[1], Field3 = words[2], Field4 = words[3],
                    Field5 = words[4], Field6 = words[5], Field7 = words[6], Field8 = words[7],
                    Field9 = words[8], Field10 = words[9], Field11 = words[10], Field12 = words[11],
                    Field13 = words[12], Field14 = words[13], Field15 = words[14], Field16 = words[15]
                };
                Vector8<ulong> next;
                // Each block's output becomes the input state of the next, so blocks must be
                // processed in order.
                Sha512Core.Compress(out next, ref state, ref block);
                state = next;
            }

            var output = new[] { state.Field1, state.Field2, state.Field3, state.Field4, state.Field5, state.Field6, state.Field7, state.Field8 };
            var digest = new byte[64];
            for (int i = 0; i < 8; i++)
            {
                for (int j = 0; j < 8; j++)
                {
                    // Each state word is emitted most significant byte first, giving the 64-byte
                    // digest.
                    digest[8 * i + j] = (byte)(output[i] >> (56 - 8 * j));
                }
            }
            return digest;
        }

        private static ulong ReadUInt64(byte[] data, int offset)
        {
            ulong value = 0;
            for (int i = 0; i < 8; i++)
            {
                // Big-endian: the first byte ends up in the top 8 bits.
                value = (value << 8) | data[offset + i];
            }
            return value;
        }
    }

    /// <summary>A non-negative integer of any size, for Poly1305.</summary>
    internal sealed class FieldElement
    {
        private readonly BigInteger value;

        public FieldElement(byte[] bigEndian)
        {
            // Read as unsigned big-endian, so a leading byte with its high bit set never makes the
            // value negative.
            value = new BigInteger(bigEndian, true, true);
        }

        private FieldElement(BigInteger value)
        {
            this.value = value;
        }

        public static implicit operator FieldElement(int value)
        {
            return new FieldElement(new BigInteger(value));
        }

        public static FieldElement operator +(FieldElement left, FieldElement right)
        {
            return new FieldElement(left.value + right.value);
        }

        public static FieldElement operator *(FieldElement left, FieldElement right)
        {
            return new FieldElement(left.value * right.value);
        }

        public static FieldElement operator %(FieldElement left, FieldElement right)
        {
            // With non-negative operands, the remainder is also non-negative, which keeps the
            // class's non-negative rule.
            return new FieldElement(left.value % right.value);
        }

        /// <summary>The low byteCount bytes, big-endian, as exactly 2 * byteCount hex digits.</summary>
        public string ToHex(int byteCount)
        {
            // Keeps only the low byteCount bytes. For byteCount 16 and value 0x01FF, bytes is {01,
            // FF} and 28 zeros are prefixed to make 32 digits.
            var low = value % (BigInteger.One << (8 * byteCount));
            var bytes = low.ToByteArray(true, true);
            return new string('0', 2 * (byteCount - bytes.Length)) + Convert.ToHexString(bytes);
        }
    }

    internal static class HexCodec
    {
        /// <summary>Hex text, two digits a byte, to bytes.</summary>
        public static byte[] FromHex(string hex)
        {
            // Odd-length or non-hex input throws FormatException.
            return Convert.FromHexString(hex);
        }
    }

    internal static class ByteArrays
    {
        /// <summary>Concatenates first and second.</summary>
        public static byte[] Concat(byte[] first, byte[] second)
        {
            var result = new byte[first.Length + second.Length];
            Array.Copy(first, result, first.Length);
            // The second array is copied in directly after the first.
            Array.Copy(second, 0, result, first.Length, second.Length);
            return result;
        }
    }

    /// <summary>X25519 (RFC 7748).</summary>
    internal static class KeyAgreement
    {
        /// <summary>Clamps a 32-byte scalar in place.</summary>
        public static void ClampPrivateKey(byte[] privateKey)
        {
            // Clears the low three bits and the top bit, and sets bit 254. The caller's array is
            // changed in place.
            privateKey[0] &= 248;
            privateKey[31] &= 127;
            privateKey[31] |= 64;
        }

        public static byte[] GetPublicKey(byte[] privateKey)
        {
            var publicKey = new byte[32];
            X25519.ScalarMultBase(privateKey, 0, publicKey, 0);
            return publicKey;
        }

        public static byte[] ComputeSharedSecret(byte[] privateKey, byte[] peerPublicKey)
        {
            var shared = new byte[32];
            X25519.ScalarMult(privateKey, 0, peerPublicKey, 0, shared, 0);
            return shared;
        }
    }

    /// <summary>Ed25519 (RFC 8032): verifies, and signs with a seed expanded to seed || public key.</summary>
    internal static class Ed25519Verifier
    {
        public static bool Verify(byte[] signature, byte[] message, byte[] publicKey)
        {
            return Ed25519.Verify(signature, 0, publicKey, 0, message, 0, message.Length);
        }

        public static byte[] ExpandPrivateKey(byte[] seed)
        {
            var publicKey = new byte[32];
            Ed25519.GeneratePublicKey(seed, 0, publicKey, 0);
            // The 64-byte layout that Sign reads: seed at offset 0, public key at offset 32.
            return ByteArrays.Concat(seed, publicKey);
        }

        public static byte[] Sign(byte[] message, byte[] expandedPrivateKey)
        {
            var signature = new byte[64];
            Ed25519.Sign(expandedPrivateKey, 0, expandedPrivateKey, 32, message, 0, message.Length, signature, 0);
            return signature;
        }
    }
}
