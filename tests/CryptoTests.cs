/*
 * Checks the library's own hashing, HMAC, key derivation, AEAD, key agreement and signing against
 * fixed known-answer vectors, or against System.Security.Cryptography where the platform has the
 * same primitive. Each test gives the library and the expected value the same inputs and compares
 * bytes, so a mismatch points at one primitive. The AEAD tests also cover empty inputs and a
 * tampered tag.
 */
using System;
using System.Linq;
using System.Text;
using garbevo;
using Xunit;

namespace Tests
{
    /// <summary>Known-answer vectors for the library's own crypto.</summary>
    public class CryptoTests
    {
        private static byte[] Hex(string hex)
        {
            // Spaces are stripped so that long vectors can be written in groups, and
            // Convert.FromHexString accepts either letter case.
            return Convert.FromHexString(hex.Replace(" ", string.Empty));
        }

        [Fact]
        public void Sha512MatchesFips180Vectors()
        {
            Assert.Equal("DDAF35A193617ABACC417349AE20413112E6FA4E89A97EA20A9EEEE64B55D39A2192992A274FC1A836BA3C23A3FEEBBD454D4423643CE80E2A9AC94FA54CA49F",
                Convert.ToHexString(HashBase.ComputeHash(Encoding.ASCII.GetBytes("abc"))));
            // Two blocks of padding, and more than one block of input.
            var million = Encoding.ASCII.GetBytes(new string('a', 1000));
            // 1000 bytes fill seven 128-byte blocks and leave 104 bytes over. Since 104 + 1
            // padding byte + 16 length bytes exceeds 128, the padding spills into an extra block.
            Assert.Equal(System.Security.Cryptography.SHA512.HashData(million), HashBase.ComputeHash(million));
            // 112 is the smallest remainder that forces that extra block: 112 + 1 + 16 = 129,
            // while 111 would fit exactly in 128.
            Assert.Equal(System.Security.Cryptography.SHA512.HashData(new byte[112]), HashBase.ComputeHash(new byte[112]));
        }

        [Fact]
        public void HmacSha512MatchesRfc4231()
        {
            var mac = new HmacSha512().ComputeHmac(Encoding.ASCII.GetBytes("Jefe"), Encoding.ASCII.GetBytes("what do ya want for nothing?"));
            Assert.Equal(Hex("164b7a7bfcf819e2e395fbe73b56e0a387bd64222e831fd610270cd7ea2505549758bf75c05a994a6d034f65f8f0e6fdcaeab1a34d4a6b4b636e070a38bce737"), mac);
            // A key longer than the block is hashed first (RFC 4231 case 6).
            var longKey = Enumerable.Repeat((byte)0xaa, 131).ToArray();
            // The 131-byte key is longer than SHA-512's 128-byte block, so HMAC must hash the key
            // before padding it.
            var mac6 = new HmacSha512().ComputeHmac(longKey, Encoding.ASCII.GetBytes("Test Using Larger Than Block-Size Key - Hash Key First"));
            Assert.Equal(Hex("80b24263c7c1a3ebb71493c1dd7be8b49b46d1f41b4aeec1121b013783f8f3526b56d037e05f2598bd0fd2215d6a1e5295e64f73f63f0aec8b915a985d786598"), mac6);
        }

        [Fact]
        public void DeriveKeyIsHkdfSha512()
        {
            var secret = Enumerable.Range(1, 32).Select(i => (byte)i).ToArray();
            var salt = Encoding.UTF8.GetBytes("Pair-Verify-Encrypt-Salt");
            var info = Encoding.UTF8.GetBytes("Pair-Verify-Encrypt-Info");
            // The platform's call takes secret, length, salt and info, while the library's takes
            // salt, secret, info and length, so the two calls order their arguments differently.
            var expected = System.Security.Cryptography.HKDF.DeriveKey(System.Security.Cryptography.HashAlgorithmName.SHA512, secret, 100, salt, info);
            Assert.Equal(expected.Take(32), new KeyDerivation().DeriveKey(salt, secret, info, 32));
            // 100 bytes needs two 64-byte HMAC-SHA512 output blocks, which exercises the expand
            // loop. The 32-byte result above must equal the first 32 bytes, because HKDF output
            // for a shorter length is a prefix of the longer output.
            Assert.Equal(expected, new KeyDerivation().DeriveKey(salt, secret, info, 100));
        }

        private static readonly byte[] AeadKey = Hex("808182838485868788898a8b8c8d8e8f909192939495969798999a9b9c9d9e9f");
        private static readonly byte[] AeadNonce = Hex("070000004041424344454647");
        private static readonly byte[] AeadAad = Hex("50515253c0c1c2c3c4c5c6c7");
        private const string Sunscreen = "Ladies and Gentlemen of the class of '99: If I could offer you only one tip for the future, sunscreen would be it.";
        private static readonly byte[] SealedSunscreen = Hex(
            "d31a8d34648e60db7b86afbc53ef7ec2a4aded51296e08fea9e2b5a736ee62d63dbea45e8ca9671282fafb69da92728b1a71de0a9e060b2905d6a5b67ecd3b3692ddbd7f2d778b8c9803aee328091b58fab324e4fad675945585808b4831d7bc3ff4def08e4b7a9de576d26586cec64b6116"
            + "1ae10b594f09e26a7e902ecbd0600691");

        [Fact]
        public void AeadSealsAndOpensRfc8439Vector()
        {
            // Seal returns the ciphertext followed by the 16-byte Poly1305 tag in one buffer, the
            // same layout as the vector.
            Assert.Equal(SealedSunscreen, AeadCipher.Seal(AeadKey, AeadAad, Encoding.ASCII.GetBytes(Sunscreen), AeadNonce));
            // Open takes that same buffer, tag included, and gives back only the plaintext.
            Assert.Equal(Sunscreen, Encoding.ASCII.GetString(AeadCipher.Open(AeadKey, AeadAad, (byte[])SealedSunscreen.Clone(), AeadNonce)));
            // An empty associated data array and an empty plaintext add no padding to the MAC input.
            foreach (var plaintext in new[] { new byte[0], Encoding.ASCII.GetBytes(Sunscreen) })
            {
                var expected = new byte[plaintext.Length + 16];
                // The platform writes the ciphertext into the first plaintext.Length bytes and the
                // tag into the last 16, matching Seal's layout; for the empty plaintext the buffer
                // is the tag alone.
                new System.Security.Cryptography.ChaCha20Poly1305(AeadKey).Encrypt(AeadNonce, plaintext, expected.AsSpan(0, plaintext.Length), expected.AsSpan(plaintext.Length), new byte[0]);
                Assert.Equal(expected, AeadCipher.Seal(AeadKey, new byte[0], (byte[])plaintext.Clone(), AeadNonce));
                Assert.Equal(plaintext, AeadCipher.Open(AeadKey, new byte[0], expected, AeadNonce));
            }
        }

        [Fact]
        public void AeadRefusesATamperedTag()
        {
            var tampered = (byte[])SealedSunscreen.Clone();
            // Flipping one bit of the last tag byte must make Open throw, here a
            // BufferOverflowException, instead of returning data.
            tampered[tampered.Length - 1] ^= 1;
            Assert.Throws<BufferOverflowException>(() => AeadCipher.Open(AeadKey, AeadAad, tampered, AeadNonce));
        }

        [Fact]
        public void X25519MatchesRfc7748()
        {
            var alice = Hex("77076d0a7318a57d3c16c17251b26645df4c2f87ebc0992ab177fba51db92c2a");
            var bob = Hex("5dab087e624a8a4b79e17f8b83800ee66f3bb1292618b6fd1c2f8b27ff88e0eb");
            // Clamping is called for its effect on the alice array, and both the public key and
            // the shared secret below are computed from the clamped bytes.
            KeyAgreement.ClampPrivateKey(alice);
            Assert.Equal(Hex("8520f0098930a754748b7ddcb43ef75a0dbf3a0d26381af4eba4a98eaa9b4e6a"), KeyAgreement.GetPublicKey(alice));
            // The shared secret combines Alice's private bytes with Bob's public key, which is
            // derived here from Bob's private bytes.
            Assert.Equal(Hex("4a5a2c0d4eaf78d3bb62920725a17ba97daac1fa1ee86fda5540968d09d91c47"), KeyAgreement.ComputeSharedSecret(alice, KeyAgreement.GetPublicKey(bob)));
        }

        [Fact]
        public void Ed25519SignsAndVerifiesRfc8032Test1()
        {
            var seed = Hex("9d61b19deffd5a60ba844af492ec2cc44449c5697b326919703bac031cae7f60");
            var publicKey = Hex("d75a980182b10ab7d54bfed3c964073a0ee172f3daa62325af021a68f707511a");
            // The 32-byte seed is expanded before signing. Signing is deterministic, so the
            // signature of the empty message must equal the vector byte for byte.
            var signature = Ed25519Verifier.Sign(new byte[0], Ed25519Verifier.ExpandPrivateKey(seed));
            Assert.Equal(Hex("e5564300c360ac729086e2cc806e828a84877f1eb8e5d974d873e065224901555fb8821590a33bacc61e39701cf9b46bd25bf5f0595bbe24655141438e7a100b"), signature);
            Assert.True(Ed25519Verifier.Verify(signature, new byte[0], publicKey));
            // The same signature checked against a one-byte message must fail.
            Assert.False(Ed25519Verifier.Verify(signature, new byte[] { 1 }, publicKey));
        }
    }
}
