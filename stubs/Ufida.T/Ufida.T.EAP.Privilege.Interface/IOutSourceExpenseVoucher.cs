// Stand-in for Ufida.T.EAP.Privilege.Interface.IOutSourceExpenseVoucher, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IOutSourceExpenseVoucher
    {
        Ufida.T.EAP.Data.UFTable FindHistoryPrice(string filter, string selectField, bool isMergeByTaxPrice, bool isUseSubUnit);
    }
}
