// Stand-in for Ufida.T.EAP.Aop.CallParas, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class CallParas
    {
        public CallParas()
        {
        }

        public CallParas(string hostAndPort)
        {
            throw new NotImplementedException();
        }
    }
}
