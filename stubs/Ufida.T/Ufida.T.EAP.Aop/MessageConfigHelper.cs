// Stand-in for Ufida.T.EAP.Aop.MessageConfigHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class MessageConfigHelper
    {
        public static string GetMessageSearchJs(string searchname)
        {
            throw new NotImplementedException();
        }
    }
}
