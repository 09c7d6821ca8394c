// Stand-in for the Crestron SDK (Crestron.SimplSharp.Cryptography), on .NET's own crypto.
namespace Crestron.SimplSharp.Cryptography
{
    public class MD5
    {
        public static MD5 Create()
        {
            return new MD5();
        }

        public byte[] ComputeHash(byte[] data)
        {
            return System.Security.Cryptography.MD5.HashData(data);
        }
    }

    public class RandomNumberGenerator
    {
        public static RandomNumberGenerator Create()
        {
            return new RandomNumberGenerator();
        }

        public void GetBytes(byte[] data)
        {
            System.Security.Cryptography.RandomNumberGenerator.Fill(data);
        }
    }
}
