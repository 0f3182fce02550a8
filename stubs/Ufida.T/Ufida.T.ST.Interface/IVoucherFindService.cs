// Stand-in for Ufida.T.ST.Interface.IVoucherFindService<T>, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.ST.Interface
{
    public interface IVoucherFindService<T>
    {
        List<dynamic> FindDetailList(string p0, string p1);
    }
}
