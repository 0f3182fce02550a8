// Stand-in for Ufida.T.EAP.Aop.SpereTool, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class SpereTool
    {
        public static dynamic EncodeMD5(string password)
        {
            throw new NotImplementedException();
        }

        public static string EncryptPass(object p0)
        {
            throw new NotImplementedException();
        }
    }
}
