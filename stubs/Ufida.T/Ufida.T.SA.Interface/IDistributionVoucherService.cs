// Stand-in for Ufida.T.SA.Interface.IDistributionVoucherService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.Interface
{
    public interface IDistributionVoucherService
    {
        List<dynamic> FindDetailList(string p0, object p1);
    }
}
