using System;
using System.Linq;

namespace garbevo
{
    internal sealed class KeyDerivation
    {
        private readonly Func<byte[], byte[], byte[]> pairFunction;

        public KeyDerivation()
        {
            var hmac = new HmacSha512();
            pairFunction = (a, b) => hmac.ComputeHmac(a, b);
        }

        public byte[] Apply(byte[] key, byte[] message)
        {
            return (this.pairFunction(key, message));
        }

        /// <summary>
        /// Output blocks are chained. Block n is the pair function of the key over the previous
        /// block, the info and the counter n. The last block is cut short to fit the requested
        /// length. The counter is a single byte, so it wraps after 255 blocks.
        /// </summary>
        public byte[] Expand(byte[] key, byte[] encString, int encrypedMaxBytesLength)
        {
            var encrypted = new byte[0];
            byte[] concatenated;
            int bytesLeft = encrypedMaxBytesLength, ib = 1;

            var result = new byte[encrypedMaxBytesLength];

            while (bytesLeft > 0)
            {
                concatenated = new byte[(encrypted.Length + (encString.Length + 1))];

                // Concat previous block, input and counter (ib)
                Array.Copy(encrypted, 0, concatenated, 0, encrypted.Length);
                Array.Copy(encString, 0, concatenated, encrypted.Length, encString.Length);
                concatenated[concatenated.Length - 1] = (byte)ib;

                // Next block
                encrypted = this.pairFunction(key, concatenated);

                Array.Copy(encrypted, 0, result, encrypedMaxBytesLength - bytesLeft,
                    Math.Min(encrypted.Length, bytesLeft));
                // This can go negative on the last block, which ends the loop.
                bytesLeft -= encrypted.Length;
                ib++;
            }

            return result;
        }

        /// <summary>
        /// Extracts a key from message keyed by key, then expands it with hash as the info to get
        /// length bytes.
        /// </summary>
        public byte[] DeriveKey(byte[] key, byte[] message, byte[] hash, int length)
        {
            var encString = this.Apply(key, message);
            var encrypted = this.Expand(encString, hash, length);
            return encrypted;
        }
    }

    internal static class Poly1305
    {
        private static FieldElement mod = new FieldElement(new byte[]
        {
            3, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 255, 251
        });

        /// <summary>
        /// Key bytes 0 to 15 are the multiplier r and bytes 16 to 31 are the added s, both
        /// little-endian. The bytes are reversed here because FieldElement is built from big-endian
        /// bytes.
        /// </summary>
        public static byte[] ComputeTag(byte[] message, byte[] key)
        {
            FieldElement publicKey = 0;

            FieldElement _2h;
            var privateK = new byte[16];
            var hash = new byte[16];

            int i;
            int times, ip;
            byte[] h;
            var mPriv = new byte[16];
            for (i = 0; i < 16; i++)
            {
                privateK[i] = key[15 - i];
                mPriv[i] = key[31 - i];
            }

            // These masks clear the bits that the Poly1305 clamping rule requires for r.
            privateK[12] &= (15);
            privateK[8] &= (15);
            privateK[4] &= (15);
            privateK[0] &= (15);
            privateK[11] &= (252);
            privateK[7] &= (252);
            privateK[3] &= (252);

            var privateBigInt = new FieldElement(mPriv);
            var privateConvY = new FieldElement(privateK);

            // After reversal, the message's first 16-byte block sits at the array's end, so blocks
            // are taken from the tail.
            var invertedBytes = message.Reverse().ToArray();

            times = (invertedBytes.Length + 15) / 16;
            for (ip = 0; ip < times; ip++)
            {
                if (invertedBytes.Length >= 16)
                {
                    Array.Copy(invertedBytes, (invertedBytes.Length - 16), hash, 0, 16);
                    h = new byte[hash.Length + 1];
                    // The leading 1 becomes the high bit 2^(8·len) once the bytes are read
                    // big-endian. A short final block gets it right after its own bytes.
                    h[0] = 1;
                    Array.Copy(hash, 0, h, 1, (hash.Length));
                }
                else
                {
                    Array.Copy(invertedBytes, 0, hash, 0, invertedBytes.Length);

                    Array.Resize(ref hash, invertedBytes.Length);

                    h = new byte[hash.Length + 1];
                    h[0] = 1;
                    Array.Copy(hash, 0, h, 1, (hash.Length));
                }

                _2h = new FieldElement(h);

                publicKey += _2h;
                publicKey = (publicKey * privateConvY) % mod;

                if (ip < (times - 1))
                {
                    Array.Resize(ref invertedBytes, invertedBytes.Length - 16);
                }
            }

            // The sum is not reduced. Only the low 16 bytes are meant to form the tag, which is
            // reversed back to little-endian.
            publicKey += (privateBigInt);
            var hexValue = publicKey.ToHex(16);

            var hexBytes = HexCodec.FromHex(hexValue);
            var result = hexBytes.Reverse().ToArray();

            return result;
        }
    }
}
