using System;
using System.Collections.Generic;
using System.Numerics;
using System.Security.Cryptography;
using System.Text;

namespace Ufida.T.EAP.CloudAuthentication.Service
{
    /// <summary>
    /// RSA with a public key (modulus, exponent as big-endian bytes): undoes what the matching private key encrypted.
    /// </summary>
    internal static class RSA
    {
        /// <summary>Decrypts each modulus-long block of cipherData and strips its PKCS#1 v1.5 padding.</summary>
        public static byte[] DecryptByPublicKey(byte[] cipherData, byte[] modulus, byte[] exponent)
        {
            BigInteger n = FromBigEndian(modulus);
            if (n.Sign <= 0 || cipherData.Length % modulus.Length != 0)
            {
                throw new CryptographicException("No public key for this data.");
            }
            BigInteger e = FromBigEndian(exponent);
            List<byte> plain = new List<byte>();
            for (int offset = 0; offset < cipherData.Length; offset += modulus.Length)
            {
                byte[] block = new byte[modulus.Length];
                Array.Copy(cipherData, offset, block, 0, block.Length);
                byte[] m = BigInteger.ModPow(FromBigEndian(block), e, n).ToByteArray();
                Array.Reverse(m);
                // m is 00 BT PS 00 D with the leading zero dropped: the data follows the first zero after the padding.
                int start = m[0] == 0 ? 1 : 0;
                int end = Array.IndexOf(m, (byte)0, start + 1);
                if ((m[start] != 1 && m[start] != 2) || end < 0)
                {
                    throw new CryptographicException("Bad padding.");
                }
                for (int i = end + 1; i < m.Length; i++)
                {
                    plain.Add(m[i]);
                }
            }
            return plain.ToArray();
        }

        /// <summary>Decrypts the base64 text data with the public key (exponent, modulus) into UTF-8 text.</summary>
        public static string Decrypt2(string data, byte[] exponent, byte[] modulus)
        {
            return Encoding.UTF8.GetString(DecryptByPublicKey(Convert.FromBase64String(data), modulus, exponent));
        }

        private static BigInteger FromBigEndian(byte[] bytes)
        {
            byte[] little = new byte[bytes.Length + 1];
            for (int i = 0; i < bytes.Length; i++)
            {
                little[i] = bytes[bytes.Length - 1 - i];
            }
            return new BigInteger(little);
        }
    }
}
