// Stand-in for Ufida.T.EAP.Aop.Encrypt.EncryptUtils, which no part holds: written from its callers (a formula arrives as
// Base64 of its UTF-8 text).
using System;

namespace Ufida.T.EAP.Aop.Encrypt
{
    public class EncryptUtils
    {
        /// <summary>The UTF-8 text that the Base64 string holds.</summary>
        public static string DecodeBase64(string p0)
        {
            return System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(p0 ?? string.Empty));
        }
    }
}
