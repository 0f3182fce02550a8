// Stand-in for Ufida.T.EAP.Utils.Security.SecurityExtension, which no part holds: written from its callers. Random numbers
// from the system's cryptographic generator (verification codes, passwords, temporary ids).
using System;
using System.Security.Cryptography;

namespace Ufida.T.EAP.Utils.Security
{
    public class SecurityExtension
    {
        /// <summary>A random number from 0 up to, not including, the length.</summary>
        public static int GetRandom(int length)
        {
            return GetRandom(0, length);
        }

        /// <summary>A random number from the first bound up to, not including, the second.</summary>
        public static int GetRandom(int p0, int p1)
        {
            if (p1 <= p0)
            {
                throw new ArgumentOutOfRangeException("p1");
            }
            var bytes = new byte[4];
            using (var generator = RandomNumberGenerator.Create())
            {
                generator.GetBytes(bytes);
            }
            return (int)(p0 + BitConverter.ToUInt32(bytes, 0) % (uint)((long)p1 - p0));
        }
    }
}
