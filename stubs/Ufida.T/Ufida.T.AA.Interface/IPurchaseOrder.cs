// Stand-in for Ufida.T.AA.Interface.IPurchaseOrder, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IPurchaseOrder
    {
        dynamic FindDetailTableForPurchaseOrderTrack(string selectFields, string whereOql, string orderSqlWithCreateTime, bool bExecuted, bool nIsNotShowVoucherDetail);
    }
}
