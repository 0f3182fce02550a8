// Stand-in for Ufida.T.SA.Report.Interface.ISaleOrderTraceToolService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;
using System.Data;

namespace Ufida.T.SA.Report.Interface
{
    public interface ISaleOrderTraceToolService
    {
        bool IsPUWorkFlow();

        DataTable FindSaleInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p5);

        DataTable FindSaleVoucher(string saleVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p6);

        DataTable FindConsignInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p5);

        DataTable FindConsignVoucher(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p6);

        DataTable FindConsignIssuanceInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p5);

        DataTable FindConsignIssuanceVoucher(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p6);

        DataTable FindOtherStockInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p5);

        DataTable FindOtherStockVoucher(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p6);

        bool IsSAWorkFlow();

        DataTable FindPurchaseInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int totalPage, out int totalCount, string p5);

        DataTable FindPurchaseVoucher(string purchaseVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int totalPage, out int totalCount, string p6);

        DataTable FindProductInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int totalPage, out int totalCount, string p5);

        DataTable FindProductVoucher(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int totalPage, out int totalCount, string p6);

        DataTable FindSupplyInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int totalPage, out int totalCount, string p5);

        DataTable FindSupplyVoucher(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int totalPage, out int totalCount, string p6);

        string GetChildMarketingOrganSql(string fieldName, string where, Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo searchPlanInfo);
    }
}
