// Stand-in for Ufida.T.EAP.Aop.Encrypt.EncryptUtils, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop.Encrypt
{
    public class EncryptUtils
    {
        public static string DecodeBase64(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
