/*
 * Implements ChaCha20-Poly1305 sealing and opening on top of the block helpers in ChaChaCore. Seal
 * and Open both build a 16-word state from the key and nonce, draw a 32-byte Poly1305 key from
 * block counter 0, then run the keystream from counter 1 over the payload. Seal encrypts before
 * authenticating, while Open authenticates before decrypting. In both, the MAC input is the padded
 * AAD, the padded ciphertext and two 8-byte length fields, and the tag travels as the last 16
 * bytes of the sealed buffer. The state array is shared by the key-derivation and keystream steps,
 * so its counter word must still be 0 when the Poly1305 key is drawn.
 */
#region Using Directives
using garbevo;
using System;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;

#endregion

namespace garbevo
{
    /// <summary>
    /// ChaCha20 state set-up, quarter round and keystream application.
    /// </summary>
    internal sealed class ChaCha20
    {
        #region Constructor
        public ChaCha20()
        {

        }
        #endregion Constructor

        /// <summary>
        /// Words 0–3 hold fixed constants and words 4–11 take the 32-byte key read as little-endian
        /// words. Word 12 is the block counter, left at 0, and words 13 onward take the nonce, so a
        /// 12-byte nonce fills words 13–15 exactly. The key must be at least 32 bytes or ReadUInt32
        /// indexes past its end.
        /// </summary>
        public static uint[] BuildState(byte[] key, byte[] nonce)
        {
            uint[] state = new uint[] { 1634760805u, 857760878u, 2036477234u, 1797285236u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u, 0u };
            int index = 4;
            for (int i = 0; i < 32; i += 4)
            {
                state[index] = ChaChaCore.ReadUInt32(key, i);
                index++;
            }
            index = 13;
            for (int j = 0; j < nonce.Length; j += 4)
            {
                state[index] = ChaChaCore.ReadUInt32(nonce, j);
                index++;
            }
            return state;
        }

        /// <summary>
        /// Works in place: the array passed as data is XORed and returned, so a caller's plaintext
        /// buffer itself becomes the ciphertext. The counter word is reset to 1 and left one past
        /// the last block used, and data must hold at least length bytes.
        /// </summary>
        public static byte[] ApplyKeystream(uint[] state, byte[] data, int length)
        {
            state[12] = 1u;
            // Rounds length up to whole 64-byte blocks. For example, length 100 gives (100 &
            // 16777152) = 64, plus 64 for the 36-byte remainder, so 128 bytes or two blocks.
            // Length 0 yields an empty keystream and leaves data unchanged.
            int keystreamLength = (length & 16777152) + ((length & 63) != 0 ? 64 : 0);
            byte[] keystream = new byte[keystreamLength];
            for (int offset = 0; offset < keystreamLength; offset += 64)
            {
                ChaChaCore.GenerateBlock(state, keystream, offset, 64);
                state[12] = ChaChaCore.Increment(state[12]);
            }
            for (int i = 0; i < length; i++)
            {
                data[i] ^= keystream[i];
            }
            return data;
        }

        /// <summary>
        /// Mixes four of the 16 words in place with add, XOR and rotations by 16, 12, 8 and 7.
        /// GenerateBlock calls it eight times per double round, first with column index sets and
        /// then diagonal ones. Every index must be below 16.
        /// </summary>
        public static void QuarterRound(uint[] state, uint a, uint b, uint c, uint d)
        {
            if (state == null)
            {
                throw new ArgumentNullException("Input buffer is null");
            }
            if (state.Length != 16)
            {
                throw new ArgumentException();
            }
            state[a] = ChaChaCore.Add(state[a], state[b]);
            state[d] = ChaChaCore.RotateLeft(ChaChaCore.Xor(state[d], state[a]), 16);
            state[c] = ChaChaCore.Add(state[c], state[d]);
            state[b] = ChaChaCore.RotateLeft(ChaChaCore.Xor(state[b], state[c]), 12);
            state[a] = ChaChaCore.Add(state[a], state[b]);
            state[d] = ChaChaCore.RotateLeft(ChaChaCore.Xor(state[d], state[a]), 8);
            state[c] = ChaChaCore.Add(state[c], state[d]);
            state[b] = ChaChaCore.RotateLeft(ChaChaCore.Xor(state[b], state[c]), 7);
        }
    }

    /// <summary>
    /// ChaCha20-Poly1305 authenticated encryption and decryption.
    /// </summary>
    internal sealed class AeadCipher
    {
        #region Constructor
        public AeadCipher()
        {

        }
        #endregion Constructor

        /// <summary>
        /// Four zero bytes appended after each 4-byte length from BitConverter to form the 8-byte
        /// length fields of the MAC input; the shown code only reads it.
        /// </summary>
        static byte[] zeroHighBytes = new byte[4];

        /// <summary>
        /// Pads the input with zeros up to a multiple of 16 bytes.
        /// </summary>
        /// <param name="input">Input block to pad</param>
        public static byte[] PadTo16(byte[] input)
        {
            // Empty input and input already a multiple of 16 are returned as the same array, not a
            // copy.
            if (input.Length == 0)
            {
                return input;
            }
            if (input.Length % 16 == 0)
            {
                return input;
            }
            // Allocates the next multiple of 16 above the length. For example, 20 bytes gives (20
            // & ~15) + 16 = 32, with the last 12 bytes left zero.
            byte[] padded = new byte[(input.Length & ~15) + 16];
            Array.Copy(input, padded, input.Length);
            return padded;
        }

        /// <summary>
        /// A null aad adds nothing to the MAC and is counted as length 0. The output is the
        /// ciphertext followed by the tag, and the plaintext array itself is overwritten with
        /// ciphertext.
        /// </summary>
        public static byte[] Seal(byte[] key, byte[] aad, byte[] plaintext, byte[] nonce)
        {
            byte[] macData = new byte[0];
            if (aad == null)
            {
                aad = new byte[0];
            }
            else
            {
                macData = AeadCipher.PadTo16(aad);
            }
            uint[] state = ChaCha20.BuildState(key, nonce);
            byte[] polyKey = new byte[32];
            // Must run before ApplyKeystream, because it needs the state with counter 0.
            // GenerateBlock works on a clone, so the state stays untouched for the keystream that
            // starts at counter 1.
            ChaChaCore.GenerateBlock(state, polyKey, 0, 32);
            byte[] ciphertext = ChaCha20.ApplyKeystream(state, plaintext, plaintext.Length);
            macData = ByteArrays.Concat(macData, AeadCipher.PadTo16(ciphertext));
            // Each length field is the 4 BitConverter bytes of the count plus four zero bytes; for
            // a 5-byte aad that is the 4 bytes of 5 followed by 00 00 00 00.
            byte[] aadLength = ByteArrays.Concat(BitConverter.GetBytes(aad.Length), AeadCipher.zeroHighBytes);
            byte[] dataLength = ByteArrays.Concat(BitConverter.GetBytes(ciphertext.Length), AeadCipher.zeroHighBytes);

            macData = ByteArrays.Concat(macData, aadLength);
            macData = ByteArrays.Concat(macData, dataLength);

            byte[] tag = Poly1305.ComputeTag(macData, polyKey);
            return ByteArrays.Concat(ciphertext, tag);
        }


        /// <summary>
        /// data must be the ciphertext followed by a 16-byte tag. With fewer than 16 bytes the
        /// ciphertext size is negative and the allocation throws.
        /// </summary>
        public static byte[] Open(byte[] key, byte[] aad, byte[] data, byte[] nonce)
        {
            byte[] macData = new byte[0];
            byte[] ciphertext = new byte[data.Length - 16];
            byte[] receivedTag = new byte[16];
            int tagIndex = 0;
            if (aad == null)
            {
                aad = new byte[0];
            }
            else
            {
                macData = AeadCipher.PadTo16(aad);
            }
            Array.Copy(data, 0, ciphertext, 0, data.Length - 16);
            for (int i = data.Length - 16; i < data.Length; i++)
            {
                receivedTag[tagIndex] = data[i];
                tagIndex++;
            }
            uint[] state = ChaCha20.BuildState(key, nonce);
            byte[] polyKey = new byte[32];
            ChaChaCore.GenerateBlock(state, polyKey, 0, 32);
            macData = ByteArrays.Concat(macData, AeadCipher.PadTo16(ciphertext));
            byte[] aadLength = ByteArrays.Concat(BitConverter.GetBytes(aad.Length), AeadCipher.zeroHighBytes);
            byte[] dataLength = ByteArrays.Concat(BitConverter.GetBytes(ciphertext.Length), AeadCipher.zeroHighBytes);
            macData = ByteArrays.Concat(macData, aadLength);
            macData = ByteArrays.Concat(macData, dataLength);
            byte[] result;
            byte[] tag = Poly1305.ComputeTag(macData, polyKey);
            var computedTagText = BitConverter.ToString(tag);
            var receivedTagText = BitConverter.ToString(receivedTag);
            // The tags are compared as their hyphenated hex text. Only on a match is the
            // ciphertext decrypted in place and returned; otherwise BufferOverflowException is
            // thrown before any decryption.
            if (computedTagText == receivedTagText)
            {
                result = ChaCha20.ApplyKeystream(state, ciphertext, ciphertext.Length);
            }
            else
            {
                throw new BufferOverflowException("Decryption Error: Verify will occur to resync driver and AppleTV.");
            }
            return result;
        }




    }
}
