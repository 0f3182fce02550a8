// Stand-in for Ufida.T.EAP.Aop.MessageCenterHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class MessageCenterHelper
    {
        public static void SetNoCachePage()
        {
            throw new NotImplementedException();
        }
    }
}
