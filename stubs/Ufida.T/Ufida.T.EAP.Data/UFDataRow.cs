// Stand-in for Ufida.T.EAP.Data.UFDataRow, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Data
{
    public class UFDataRow
    {
        public dynamic this[string name]
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public dynamic GetValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
