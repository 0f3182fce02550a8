// Stand-in for Ufida.T.EAP.Interface.IIntendSaleOrder, which no part holds: the intend sale order service (written from
// its callers), which 005's IntendSaleOrderBP implements.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IIntendSaleOrder
    {
        System.Collections.IList FindDetailList(string strOqlIntend, string p1);
    }
}
