using System;
using System.Security.Cryptography;
using System.Text;

namespace Ufida.T.EAP.CloudAuthentication.Service
{
    /// <summary>
    /// Triple DES (ECB, PKCS#7) with a 24-byte text key.
    /// </summary>
    internal static class DES3
    {
        /// <summary>Encrypts the UTF-8 text content into base64.</summary>
        public static string DESEncrypt(string content, string key)
        {
            using (TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider())
            {
                des.Key = Encoding.UTF8.GetBytes(key);
                des.Mode = CipherMode.ECB;
                des.Padding = PaddingMode.PKCS7;
                byte[] data = Encoding.UTF8.GetBytes(content);
                using (ICryptoTransform encryptor = des.CreateEncryptor())
                {
                    return Convert.ToBase64String(encryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
        }
    }
}
