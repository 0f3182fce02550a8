// Stand-in for Ufida.T.Uop.Net.Http.THttp, which no part holds: written from its callers.
using System;

namespace Ufida.T.Uop.Net.Http
{
    public class THttp
    {
        public string Get(string p0, int p1)
        {
            throw new NotImplementedException();
        }
    }
}
