using System;
using System.Linq;

namespace garbevo
{
    internal sealed class KeyDerivation
    {
        private readonly Func<byte[], byte[], byte[]> hmac;

        public KeyDerivation()
        {
            var hmacSha512 = new HmacSha512();
            this.hmac = (a, b) => hmacSha512.ComputeHmac(a, b);
        }

        public byte[] Extract(byte[] salt, byte[] inputKey)
        {
            return (this.hmac(salt, inputKey));
        }

        /// <summary>
        /// Output blocks are chained. Block n is the HMAC of the key over the previous
        /// block, the info and the counter n. The last block is cut short to fit the requested
        /// length. The counter is a single byte, so it wraps after 255 blocks.
        /// </summary>
        public byte[] Expand(byte[] key, byte[] info, int length)
        {
            var block = new byte[0];
            byte[] input;
            int bytesLeft = length, counter = 1;

            var result = new byte[length];

            while (bytesLeft > 0)
            {
                input = new byte[(block.Length + (info.Length + 1))];

                // Concat previous block, info and counter
                Array.Copy(block, 0, input, 0, block.Length);
                Array.Copy(info, 0, input, block.Length, info.Length);
                input[input.Length - 1] = (byte)counter;

                // Next block
                block = this.hmac(key, input);

                Array.Copy(block, 0, result, length - bytesLeft,
                    Math.Min(block.Length, bytesLeft));
                // This can go negative on the last block, which ends the loop.
                bytesLeft -= block.Length;
                counter++;
            }

            return result;
        }

        /// <summary>
        /// Extracts a key from inputKey keyed by salt, then expands it with info to get length
        /// bytes.
        /// </summary>
        public byte[] DeriveKey(byte[] salt, byte[] inputKey, byte[] info, int length)
        {
            var pseudoRandomKey = this.Extract(salt, inputKey);
            return this.Expand(pseudoRandomKey, info, length);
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
            FieldElement accumulator = 0;

            FieldElement block;
            var r = new byte[16];
            var blockBytes = new byte[16];

            int i;
            int blockCount, blockIndex;
            byte[] paddedBlock;
            var s = new byte[16];
            for (i = 0; i < 16; i++)
            {
                r[i] = key[15 - i];
                s[i] = key[31 - i];
            }

            // These masks clear the bits that the Poly1305 clamping rule requires for r.
            r[12] &= (15);
            r[8] &= (15);
            r[4] &= (15);
            r[0] &= (15);
            r[11] &= (252);
            r[7] &= (252);
            r[3] &= (252);

            var sValue = new FieldElement(s);
            var rValue = new FieldElement(r);

            // After reversal, the message's first 16-byte block sits at the array's end, so blocks
            // are taken from the tail.
            var reversed = message.Reverse().ToArray();

            blockCount = (reversed.Length + 15) / 16;
            for (blockIndex = 0; blockIndex < blockCount; blockIndex++)
            {
                if (reversed.Length >= 16)
                {
                    Array.Copy(reversed, (reversed.Length - 16), blockBytes, 0, 16);
                    paddedBlock = new byte[blockBytes.Length + 1];
                    // The leading 1 becomes the high bit 2^(8·len) once the bytes are read
                    // big-endian. A short final block gets it right after its own bytes.
                    paddedBlock[0] = 1;
                    Array.Copy(blockBytes, 0, paddedBlock, 1, (blockBytes.Length));
                }
                else
                {
                    Array.Copy(reversed, 0, blockBytes, 0, reversed.Length);

                    Array.Resize(ref blockBytes, reversed.Length);

                    paddedBlock = new byte[blockBytes.Length + 1];
                    paddedBlock[0] = 1;
                    Array.Copy(blockBytes, 0, paddedBlock, 1, (blockBytes.Length));
                }

                block = new FieldElement(paddedBlock);

                accumulator += block;
                accumulator = (accumulator * rValue) % mod;

                if (blockIndex < (blockCount - 1))
                {
                    Array.Resize(ref reversed, reversed.Length - 16);
                }
            }

            // The sum is not reduced. Only the low 16 bytes are meant to form the tag, which is
            // reversed back to little-endian.
            accumulator += (sValue);
            var hexValue = accumulator.ToHex(16);

            var hexBytes = HexCodec.FromHex(hexValue);
            var result = hexBytes.Reverse().ToArray();

            return result;
        }
    }
}
