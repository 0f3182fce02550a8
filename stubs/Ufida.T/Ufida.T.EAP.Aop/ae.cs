// Stand-in for Ufida.T.EAP.Aop.ae<T>, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Aop
{
    public class ae<T>
    {
        public ae()
        {
        }

        public ae(string text)
        {
            throw new NotImplementedException();
        }
    }
}
