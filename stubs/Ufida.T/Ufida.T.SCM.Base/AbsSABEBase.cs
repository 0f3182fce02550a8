// Stand-in for Ufida.T.SCM.Base.AbsSABEBase<T1,T2>, which no part holds: written from its callers.
using System;

namespace Ufida.T.SCM.Base
{
    public class AbsSABEBase<T1, T2>
    {
        public Ufida.T.EAP.Data.UFTable FindDetailPageSelectField(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectFieldOql, string aggregateFields, T2 p7)
        {
            throw new NotImplementedException();
        }
    }
}
