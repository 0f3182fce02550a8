// Stand-in for Ufida.T.EAP.Interface.IIntendSaleOrder, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IIntendSaleOrder
    {
        System.Collections.IList FindDetailList(string strOqlIntend, string p1);
    }
}
