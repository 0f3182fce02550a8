// Stand-in for Ufida.T.EAP.Aop.p<T1,T2>, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class p<T1, T2>
    {
        public p()
        {
        }

        public p(string title, string name)
        {
            throw new NotImplementedException();
        }
    }
}
