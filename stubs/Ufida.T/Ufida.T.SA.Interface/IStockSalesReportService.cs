// Stand-in for Ufida.T.SA.Interface.IStockSalesReportService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.Interface
{
    public interface IStockSalesReportService
    {
        void UpdateBackStockSalesReportOrderStatus(object sourceVoucherId, bool p1, object p2);
    }
}
