// Stand-in for Ufida.T.MP.Interface.IManufactureOrderTraceToolService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.MP.Interface
{
    public interface IManufactureOrderTraceToolService
    {
        DataTable FindPurchaseInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p5);

        DataTable FindPurchaseVoucher(string purchaseVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p6);

        DataTable FindProductInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string str);

        DataTable FindProductVoucher(string mPVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p6);

        DataTable FindSupplyInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p5);

        DataTable FindSupplyVoucher(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p6);
    }
}
