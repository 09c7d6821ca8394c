/*
 * Derives licence codes from an MD5 hash and checks a supplied key against two candidates: one
 * built from the processor serial number and one from the MAC address of Ethernet adapter 0.
 * VerifyLicence assembles each input string, ComputeLicenceCode turns it into a grouped letter
 * code, and a match on either candidate returns true. Each outcome is written to the Crestron
 * error log. ChaChaCore, also defined here, holds the 32-bit word helpers and the block function
 * used by the ChaCha20 classes.
 */
using System;
using System.Text;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using Crestron.SimplSharp.Cryptography;

namespace garbevo
{
    internal static class LicenceVerifier
    {
        /// <summary>
        /// Hashes the ASCII bytes of input with MD5 and maps each of the 32 nibbles, high nibble
        /// first, to one of 16 letters. A dash goes after every fourth letter except the last,
        /// giving 39 characters in eight groups. For example, a first hash byte 0x3A gives 'G'
        /// (index 3) then 'V' (index 10). Characters outside ASCII encode as '?' before hashing.
        /// </summary>
        internal static string ComputeLicenceCode(string input)
        {
            MD5 mD = MD5.Create();
            byte[] bytes = Encoding.ASCII.GetBytes(input);
            byte[] hash = mD.ComputeHash(bytes);
            char[] alphabet = new char[]
		    {
			    'A',
			    'C',
			    'E',
			    'G',
			    'J',
			    'L',
			    'N',
			    'P',
			    'R',
			    'T',
			    'V',
			    'X',
			    'B',
			    'D',
			    'F',
			    'H'
		    };
            string code = string.Empty;
            int num = 0;
            while (num < 32)
            {
                code += num % 2 == 0 ? alphabet[(int)(hash[num / 2] >> 4)] : alphabet[(int)(hash[num / 2] & 15)];
                // num % 4 == 3 marks the end of each 4-letter group, and num 31 is excluded so no
                // trailing dash is added.
                if (num % 4 == 3 && num != 31)
                {
                    code += "-";
                }
                num++;
            }
            return code;
        }

        /// <summary>
        /// Returns true when licenceKey, upper-cased, equals the code for either the serial number
        /// or the MAC address, with the serial tried first. Codes hold only upper-case letters and
        /// dashes, so the key's letter case does not matter, but its dashes must be present.
        /// </summary>
        internal static bool VerifyLicence(string serialNumber, string licenceName, string licenceKey)
        {
            string macAddress = string.Empty;
            // If the MAC cannot be read, it stays empty and the MAC candidate is built from an
            // empty address.
            try
            {
                macAddress = CrestronEthernetHelper.GetEthernetParameter(CrestronEthernetHelper.ETHERNET_PARAMETER_TO_GET.GET_MAC_ADDRESS, 0);
                // Lower-casing and removing '.', '-' and ':' make the MAC input the same whatever
                // separator style the platform reports.
                macAddress = macAddress.ToLower();
                macAddress = macAddress.Replace(".", string.Empty);
                macAddress = macAddress.Replace("-", string.Empty);
                macAddress = macAddress.Replace(":", string.Empty);
            }
            catch (Exception ex)
            {
                ErrorLog.Warn("MediaRemoteClient: Unable to resolve processor MAC address: {0}", new object[]
				{
					ex.Message
				});
            }
            try
            {
                // Each input is the lower-cased prefix, the trimmed lower-cased licence name, the
                // identifier, then the lower-cased trimmed suffix string. The serial number is
                // lower-cased but not trimmed, so surrounding spaces change its code.
                string serialInput = string.Format("{0}{1}{2}", "MediaRemote".ToLower()+licenceName.ToLower().Trim(), serialNumber.ToLower(), "LICENCE_SALT_PLACEHOLDER".ToLower().Trim());
                string serialCode = LicenceVerifier.ComputeLicenceCode(serialInput);
                string macInput = string.Format("{0}{1}{2}", "MediaRemote".ToLower().Trim()+licenceName.ToLower().Trim(), macAddress.ToLower(), "LICENCE_SALT_PLACEHOLDER".ToLower().Trim());
                string macCode = LicenceVerifier.ComputeLicenceCode(macInput);

                if (serialCode == licenceKey.ToUpper())
                {
                    ErrorLog.Notice("MediaRemoteClient: Licence verification successful against processor serial number for '{0}'", new object[]
					{
						licenceName
					});

                    return true;
                }
                if (macCode == licenceKey.ToUpper())
                {
                    ErrorLog.Notice("MediaRemoteClient: Licence verification successful against processor MAC address for '{0}'", new object[]
					{
						licenceName
					});
                    return true;
                }
                ErrorLog.Error("MediaRemoteClient: Licence verification failed [{0}] for serial #{1}, MAC:{2} - '{3}'", new object[]
					{
                        licenceKey, 
						serialNumber,macAddress,licenceName
					});
            }
            catch (Exception ex)
            {
                // A null licenceName, serialNumber or licenceKey throws inside the try and ends
                // here, so the method returns false.
                ErrorLog.Error("MediaRemoteClient: Licence verification failed [{0}] for serial #{1}, MAC:{2} - '{3}': {4}", new object[]
					{
						licenceKey,serialNumber,macAddress,licenceName,
						ex.Message
					});
            }
            return false;
        }
    }
    
    //    Core helpers and block function of the ChaCha20 cipher
    internal sealed class ChaChaCore
    {
        public ChaChaCore()
        {

        }

        /// <summary>
        /// Called only with counts 16, 12, 8 and 7, where the shift pair forms a 32-bit left
        /// rotation.
        /// </summary>
        public static uint RotateLeft(uint value, int count)
        {
            return value << count | value >> 32 - count;
        }

        public static uint Xor(uint left, uint right)
        {
            return left ^ right;
        }

        /// <summary>
        /// Relies on uint addition wrapping modulo 2^32 in unchecked arithmetic, as the ChaCha
        /// rounds require.
        /// </summary>
        public static uint Add(uint left, uint right)
        {
            return left + right;
        }

        public static uint Increment(uint value)
        {
            return value + 1u;
        }
        /// <summary>
        /// Reads four bytes at offset b as a little-endian word; bytes 01 02 03 04 give 0x04030201.
        /// </summary>
        public static uint ReadUInt32(byte[] a, int b)
        {
            return (uint)a[b] | (uint)a[b + 1] << 8 | (uint)a[b + 2] << 16 | (uint)a[b + 3] << 24;
        }

        /// <summary>
        /// Copies state a and applies 10 double rounds (20 rounds) to the copy. It then adds the
        /// original words back and writes the first d/4 words little-endian into b from offset c,
        /// so a itself is never modified. With d = 32 it writes words 0–7 for the Poly1305 key;
        /// with d = 64 it writes a full 64-byte block.
        /// </summary>
        public static void GenerateBlock(uint[] a, byte[] b, int c, int d)
        {
            uint[] array = (uint[])a.Clone();
            for (int i = 10; i > 0; i--)
            {
                ChaCha20.QuarterRound(array, 0u, 4u, 8u, 12u);
                ChaCha20.QuarterRound(array, 1u, 5u, 9u, 13u);
                ChaCha20.QuarterRound(array, 2u, 6u, 10u, 14u);
                ChaCha20.QuarterRound(array, 3u, 7u, 11u, 15u);
                ChaCha20.QuarterRound(array, 0u, 5u, 10u, 15u);
                ChaCha20.QuarterRound(array, 1u, 6u, 11u, 12u);
                ChaCha20.QuarterRound(array, 2u, 7u, 8u, 13u);
                ChaCha20.QuarterRound(array, 3u, 4u, 9u, 14u);
            }
            // Only the words that are output get the original state added. The descending order
            // does not change the bytes written, since each word has a fixed position c + 4*j.
            for (int j = d / 4 - 1; j >= 0; j--)
            {
                array[j] += a[j];
                ChaChaCore.WriteUInt32(b, array[j], c + 4 * j);
            }
        }

        /// <summary>
        /// Inverse of ReadUInt32: stores b little-endian at a[c] through a[c+3].
        /// </summary>
        public static void WriteUInt32(byte[] a, uint b, int c)
        {
            a[c] = (byte)b;
            a[c + 1] = (byte)(b >> 8);
            a[c + 2] = (byte)(b >> 16);
            a[c + 3] = (byte)(b >> 24);
        }
    }
}
