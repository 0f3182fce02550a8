// Stand-in for Ufida.T.EAP.Privilege.Interface.ISaleInvoiceService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface ISaleInvoiceService
    {
        Ufida.T.EAP.Data.UFTable[] FindHistoryPrice(string p0, bool isWithTax);
    }
}
