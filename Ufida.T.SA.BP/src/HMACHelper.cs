/*
 * Computes HMAC-SHA1 of a string and renders it as uppercase hex. Key and content become bytes
 * through Encoding.Default, so non-ASCII input gives results that depend on the machine's default
 * code page.
 */
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Ufida.T.SA.BP
{
    public class HMACHelper
    {
        /// <summary>
        /// 对某种内容使用指定的密钥进行SHA1加密（Hmac－sha1加密算法）
        /// </summary>
        /// <param name="content">要加密的内容</param>
        /// <param name="key">密钥</param>
        /// <returns>加密之后的结果,大写</returns>
        public static string Encryption(string content, string key)
        {
            // The key is supplied through the Key property, so the HMAC uses exactly the bytes of
            // the given key string.
            HMAC hmac = new HMACSHA1
            {
                Key = Encoding.Default.GetBytes(key)
            };
            return ToHexString(hmac.ComputeHash(Encoding.Default.GetBytes(content)));
        }

        /// <summary>
        /// Emits two hex digits per byte, so a 20-byte SHA-1 MAC becomes 40 characters; a null
        /// array gives an empty string.
        /// </summary>
        private static string ToHexString(byte[] bytes)
        {

            string hexString = string.Empty;

            if (bytes != null)
            {
                StringBuilder ss = new StringBuilder();
                for (int i = 0; i < bytes.Length; ++i)
                {
                    ss.Append(bytes[i].ToString("X2"));
                }
                hexString = ss.ToString();
            }

            return hexString;
        }
    }
}
