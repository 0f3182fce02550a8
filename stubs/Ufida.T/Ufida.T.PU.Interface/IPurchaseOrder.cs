// Stand-in for Ufida.T.PU.Interface.IPurchaseOrder, which no part holds: written from its callers.
using System;

using Ufida.T.AA.Interface;

namespace Ufida.T.PU.Interface
{
    public interface IPurchaseOrder
    {
        dynamic FindDetailTableForPurchaseOrderTrack(string selectFields, string whereOql, string orderSqlWithCreateTime, bool bExecuted, bool nIsNotShowVoucherDetail);

        dynamic ConvertFromCollaborate(System.Collections.Generic.Dictionary<string, string> p0);
    }
}
