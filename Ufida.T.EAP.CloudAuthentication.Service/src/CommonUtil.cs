/*
 * Returns a new array of the requested length filled with cryptographically strong random bytes
 * from the platform's RNG provider.
 */
using Ufida.T.EAP.Aop.Server;
using System;
using System.Security.Cryptography;
using System.Text;

namespace Ufida.T.EAP.CloudAuthentication.Service
{
    public class CommonUtil
    {
        public static Byte[] RandomByte(int len)
        {
            Byte[] buffer = new Byte[len];
            using (var rnd = new RNGCryptoServiceProvider())
            {
                rnd.GetBytes(buffer);
            }
            return buffer;
        }
    }
}
