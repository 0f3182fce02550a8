// Stand-in for Ufida.T.EAP.Aop.al<T1,T2>, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class al<T1, T2>
    {
        public al()
        {
        }

        public al(string p0, object p1)
        {
            throw new NotImplementedException();
        }
    }
}
