// Stand-in for the manufacture order trace tool's service (IManufactureOrderTraceToolService), which no part holds: the
// trace of the manufacture orders that a node of the trace tree names (one order, one line), over the kept vouchers with
// OQL: their lines (the products), and the vouchers of them (the orders, the manufacture reports drawn from their lines,
// and the product receipts of those reports in ST_RDRecord). The purchase and supply (material) vouchers that the trace
// would also show are not kept here: those panes are empty.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DTO;

namespace Ufida.T.MP.Interface
{
    public class ManufactureOrderTraceToolService : IManufactureOrderTraceToolService
    {
        private const string LineFields = "ManufactureOrder.Code,ManufactureOrder.VoucherDate,Inventory.Code,Inventory.Name,"
            + "ManufactureOrderDetailDTO.Quantity,ManufactureOrderDetailDTO.TotalReportQuantity,ManufactureOrderDetailDTO.TotalStockInQuantity,ManufactureOrderDetailDTO.ID";

        /// <summary>The OQL condition on the order lines of the tree node that the parameters name.</summary>
        private static string NodeWhere(Dictionary<string, object> queryParameters)
        {
            object value;
            string id = queryParameters.TryGetValue("ID", out value) ? Convert.ToString(value).Replace("'", "''") : string.Empty;
            var terms = new List<string>();
            if (queryParameters.TryGetValue("TreeWhereOql", out value) && !string.IsNullOrWhiteSpace(Convert.ToString(value)))
            {
                terms.Add("(" + value + ")");
            }
            switch (queryParameters.TryGetValue("TreeNodeType", out value) ? Convert.ToString(value) : "Root")
            {
                case "ManufactureOrder": terms.Add("ManufactureOrder.ID = '" + id + "'"); break;
                case "ManufactureOrderDetailDTO": terms.Add("ManufactureOrderDetailDTO.ID = '" + id + "'"); break;
            }
            if (!queryParameters.ContainsKey("ContainsUnAudit"))
            {
                terms.Add("ManufactureOrder.VoucherState <> '181'");
            }
            if (!queryParameters.ContainsKey("ContainsClose"))
            {
                terms.Add("ManufactureOrder.VoucherState <> '231'");
            }
            return string.Join(" and ", terms);
        }

        private static DataTable Lines(Dictionary<string, object> queryParameters)
        {
            return new NewDTOPersister().SearchTable(new ManufactureOrderDetailDTO(), new OqlCommand { SelectOql = LineFields, WhereOql = NodeWhere(queryParameters) }).DataTable;
        }

        private static DataTable Page(DataTable all, int pageSize, int pageIndex, out int totalPage, out int totalCount)
        {
            totalCount = all.Rows.Count;
            totalPage = pageSize <= 0 ? 1 : Math.Max(1, (totalCount + pageSize - 1) / pageSize);
            return OqlQuery.Page(new Ufida.T.EAP.Data.UFTable(all), pageIndex + 1, pageSize).DataTable;
        }

        /// <summary>The node's order lines.</summary>
        public DataTable FindProductInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string str)
        {
            return Page(Lines(queryParameters), pageSize, pageIndex, out pTotalPage, out pTotalCount);
        }

        /// <summary>The node's orders, the manufacture reports drawn from their lines and the product receipts of those
        /// reports, of the voucher type (its ID or code; "1" or none: all), one row a line.</summary>
        public DataTable FindProductVoucher(string mPVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p6)
        {
            DataTable orders = Lines(queryParameters);
            var table = new DataTable();
            foreach (string column in new[] { "VoucherType", "Code", "VoucherDate", "Inventory_Code", "Inventory_Name", "Quantity" })
            {
                table.Columns.Add(column);
            }
            Func<string, bool> wanted = code => string.IsNullOrEmpty(mPVoucherType) || mPVoucherType == "1" || mPVoucherType == code;
            if (wanted("MP05"))
            {
                foreach (DataRow row in orders.Rows)
                {
                    table.Rows.Add("MP05", row["ManufactureOrder_Code"], row["ManufactureOrder_VoucherDate"], row["Inventory_Code"], row["Inventory_Name"], row["ManufactureOrderDetailDTO_Quantity"]);
                }
            }
            string lineIds = string.Join(",", orders.Rows.Cast<DataRow>().Select(r => "'" + Convert.ToString(r["ManufactureOrderDetailDTO_ID"]).Replace("'", "''") + "'"));
            DataTable reports = new NewDTOPersister().SearchTable(new ManufactureReportDetailDTO(), new OqlCommand
            {
                SelectOql = "ManufactureReport.ID,ManufactureReport.Code,ManufactureReport.VoucherDate,Inventory.Code,Inventory.Name,QualifiedQuantity",
                WhereOql = lineIds.Length == 0 ? "1=2" : "ManufactureOrderDetailId in (" + lineIds + ")",
            }).DataTable;
            if (wanted("MR10"))
            {
                foreach (DataRow row in reports.Rows)
                {
                    table.Rows.Add("MR10", row["ManufactureReport_Code"], row["ManufactureReport_VoucherDate"], row["Inventory_Code"], row["Inventory_Name"], row["QualifiedQuantity"]);
                }
            }
            if (wanted("ST1002") && reports.Rows.Count > 0)
            {
                var ids = reports.Rows.Cast<DataRow>().Select(r => Convert.ToInt64(r["ManufactureReport_ID"])).Distinct().ToArray();
                DataTable receipts = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable("select h.code, h.voucherdate, d.idinventory, d.basequantity"
                    + " from ST_RDRecord h join ST_RDRecord_b d on d.idRDRecordDTO = h.id join SM_VoucherType t on t.id = h.idvouchertype"
                    + " where t.code = 'ST1002' and d.ManufactureReportId = any(@reports) order by h.code",
                    new Dictionary<string, object> { { "@reports", ids } }).DataTable;
                foreach (DataRow row in receipts.Rows)
                {
                    table.Rows.Add("ST1002", row["code"], row["voucherdate"], null, null, row["basequantity"]);
                }
            }
            return Page(table, pageSize, pageIndex, out pTotalPage, out pTotalCount);
        }

        /// <summary>A pane of vouchers that are not kept here: none.</summary>
        private static DataTable None(out int totalPage, out int totalCount)
        {
            totalPage = 1;
            totalCount = 0;
            return new DataTable();
        }

        public DataTable FindPurchaseInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p5)
        {
            return None(out pTotalPage, out pTotalCount);
        }

        public DataTable FindPurchaseVoucher(string purchaseVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p6)
        {
            return None(out pTotalPage, out pTotalCount);
        }

        public DataTable FindSupplyInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p5)
        {
            return None(out pTotalPage, out pTotalCount);
        }

        public DataTable FindSupplyVoucher(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p6)
        {
            return None(out pTotalPage, out pTotalCount);
        }
    }
}
