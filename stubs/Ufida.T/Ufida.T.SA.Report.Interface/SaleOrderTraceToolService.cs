// Stand-in for the sale order trace tool's service (ISaleOrderTraceToolService), which no part holds: the trace of the
// sale orders that a node of the trace tree names (a customer's, one order, one line; all at the root), over the kept
// vouchers with OQL: their lines, and the vouchers drawn from them (deliveries from their lines, invoices from the
// deliveries'). The purchase, production, supply, consignment and other stock vouchers that the trace would also
// show are not kept here: those panes are empty. No workflow is defined, and no marketing organisation is kept.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;

namespace Ufida.T.SA.Report.Interface
{
    public class SaleOrderTraceToolService : ISaleOrderTraceToolService
    {
        private const string LineFields = "SaleOrder.Code,SaleOrder.VoucherDate,SaleOrder.Customer.Name,Inventory.Code,Inventory.Name,"
            + "SaleOrderDetailDTO.Quantity,SaleOrderDetailDTO.ExecutedQuantity,SaleOrderDetailDTO.TaxPrice,SaleOrderDetailDTO.TaxAmount,SaleOrderDetailDTO.ID";

        public bool IsPUWorkFlow()
        {
            return false;
        }

        public bool IsSAWorkFlow()
        {
            return false;
        }

        /// <summary>The where, for the organisation that the plan names for the field and its children: no marketing
        /// organisations are kept (MarketingOrganService), so only one that the plan names itself.</summary>
        public string GetChildMarketingOrganSql(string fieldName, string where, Ufida.T.EAP.QueryExt.DTO.SearchPlanInfo searchPlanInfo)
        {
            var item = searchPlanInfo == null ? null : searchPlanInfo.SearchPlanItems[fieldName];
            if (item == null || string.IsNullOrEmpty(item.BeginValue))
            {
                return where;
            }
            return (string.IsNullOrEmpty(where) ? string.Empty : where + " and ") + fieldName + " = '" + item.BeginValue.Replace("'", "''") + "'";
        }

        /// <summary>The OQL condition on the order lines of the tree node that the parameters name.</summary>
        private static string NodeWhere(Dictionary<string, object> queryParameters)
        {
            object value;
            string id = queryParameters.TryGetValue("ID", out value) ? Convert.ToString(value).Replace("'", "''") : string.Empty;
            var terms = new List<string>();
            if (queryParameters.TryGetValue("TreeWhereOql", out value) && !string.IsNullOrEmpty(Convert.ToString(value)))
            {
                terms.Add("(" + value + ")");
            }
            switch (queryParameters.TryGetValue("TreeNodeType", out value) ? Convert.ToString(value) : "Root")
            {
                case "Customer": terms.Add("SaleOrder.idCustomer = '" + id + "'"); break;
                case "SaleOrder": terms.Add("SaleOrder.ID = '" + id + "'"); break;
                case "SaleOrderDetailDTO": terms.Add("SaleOrderDetailDTO.ID = '" + id + "'"); break;
            }
            if (!queryParameters.ContainsKey("ContainsUnAudit"))
            {
                terms.Add("SaleOrder.VoucherState <> '181'");
            }
            if (!queryParameters.ContainsKey("ContainsClose"))
            {
                terms.Add("SaleOrder.VoucherState <> '231'");
            }
            return string.Join(" and ", terms);
        }

        private static DataTable Page(DataTable all, int pageSize, int pageIndex, out int totalPage, out int totalCount)
        {
            totalCount = all.Rows.Count;
            totalPage = pageSize <= 0 ? 1 : Math.Max(1, (totalCount + pageSize - 1) / pageSize);
            return OqlQuery.Page(new Ufida.T.EAP.Data.UFTable(all), pageIndex + 1, pageSize).DataTable;
        }

        /// <summary>The node's order lines.</summary>
        public DataTable FindSaleInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p5)
        {
            DataTable lines = new NewDTOPersister().SearchTable(new SaleOrderDetailDTO(), new OqlCommand { SelectOql = LineFields, WhereOql = NodeWhere(queryParameters) }).DataTable;
            return Page(lines, pageSize, pageIndex, out pTotalPage, out pTotalCount);
        }

        /// <summary>The node's orders, the deliveries drawn from their lines and the invoices drawn from those, of the voucher
        /// type (its ID or code; "1" or none: all), one row a line.</summary>
        public DataTable FindSaleVoucher(string saleVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p6)
        {
            var persister = new NewDTOPersister();
            DataTable orders = persister.SearchTable(new SaleOrderDetailDTO(), new OqlCommand { SelectOql = LineFields, WhereOql = NodeWhere(queryParameters) }).DataTable;
            var table = new DataTable();
            foreach (string column in new[] { "VoucherType", "Code", "VoucherDate", "Inventory_Code", "Inventory_Name", "Quantity", "TaxAmount" })
            {
                table.Columns.Add(column);
            }
            Func<dynamic, bool> wanted = type => string.IsNullOrEmpty(saleVoucherType) || saleVoucherType == "1" || saleVoucherType == Convert.ToString(type.ID) || saleVoucherType == Convert.ToString(type.Code);
            if (wanted(VoucherType.SaleOrder))
            {
                foreach (DataRow row in orders.Rows)
                {
                    table.Rows.Add("SA03", row["SaleOrder_Code"], row["SaleOrder_VoucherDate"], row["Inventory_Code"], row["Inventory_Name"], row["SaleOrderDetailDTO_Quantity"], row["SaleOrderDetailDTO_TaxAmount"]);
                }
            }
            DataTable deliveries = Drawn(persister, new SaleDeliveryDetailDTO(), "SaleDelivery", orders.Rows.Cast<DataRow>().Select(r => r["SaleOrderDetailDTO_ID"]));
            if (wanted(VoucherType.SaleDelivery))
            {
                AddRows(table, "SA04", deliveries, "SaleDelivery");
            }
            if (wanted(VoucherType.SaleInvoice))
            {
                AddRows(table, "SA05", Drawn(persister, new SaleInvoiceDetailDTO(), "SaleInvoice", deliveries.Rows.Cast<DataRow>().Select(r => r["ID"])), "SaleInvoice");
            }
            return Page(table, pageSize, pageIndex, out pTotalPage, out pTotalCount);
        }

        /// <summary>The lines of the voucher type that are drawn from the source lines of the IDs.</summary>
        private static DataTable Drawn(NewDTOPersister persister, object line, string voucher, IEnumerable<object> sourceIds)
        {
            string ids = string.Join(",", sourceIds.Where(id => id != null && id != DBNull.Value).Select(id => "'" + Convert.ToString(id).Replace("'", "''") + "'"));
            string select = voucher + ".Code," + voucher + ".VoucherDate,Inventory.Code,Inventory.Name,Quantity,TaxAmount,ID";
            return persister.SearchTable(line, new OqlCommand { SelectOql = select, WhereOql = ids.Length == 0 ? "1=2" : "SourceVoucherDetailId in (" + ids + ")" }).DataTable;
        }

        private static void AddRows(DataTable table, string type, DataTable lines, string voucher)
        {
            foreach (DataRow row in lines.Rows)
            {
                table.Rows.Add(type, row[voucher + "_Code"], row[voucher + "_VoucherDate"], row["Inventory_Code"], row["Inventory_Name"], row["Quantity"], row["TaxAmount"]);
            }
        }

        /// <summary>A pane of vouchers that are not kept here: none.</summary>
        private static DataTable None(out int totalPage, out int totalCount)
        {
            totalPage = 1;
            totalCount = 0;
            return new DataTable();
        }

        public DataTable FindConsignInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p5)
        {
            return None(out pTotalPage, out pTotalCount);
        }

        public DataTable FindConsignVoucher(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p6)
        {
            return None(out pTotalPage, out pTotalCount);
        }

        public DataTable FindConsignIssuanceInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p5)
        {
            return None(out pTotalPage, out pTotalCount);
        }

        public DataTable FindConsignIssuanceVoucher(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p6)
        {
            return None(out pTotalPage, out pTotalCount);
        }

        public DataTable FindOtherStockInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p5)
        {
            return None(out pTotalPage, out pTotalCount);
        }

        public DataTable FindOtherStockVoucher(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int pTotalPage, out int pTotalCount, string p6)
        {
            return None(out pTotalPage, out pTotalCount);
        }

        public DataTable FindPurchaseInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int totalPage, out int totalCount, string p5)
        {
            return None(out totalPage, out totalCount);
        }

        public DataTable FindPurchaseVoucher(string purchaseVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int totalPage, out int totalCount, string p6)
        {
            return None(out totalPage, out totalCount);
        }

        public DataTable FindProductInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int totalPage, out int totalCount, string p5)
        {
            return None(out totalPage, out totalCount);
        }

        public DataTable FindProductVoucher(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int totalPage, out int totalCount, string p6)
        {
            return None(out totalPage, out totalCount);
        }

        public DataTable FindSupplyInfor(Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int totalPage, out int totalCount, string p5)
        {
            return None(out totalPage, out totalCount);
        }

        public DataTable FindSupplyVoucher(string stockVoucherType, Dictionary<string, object> queryParameters, int pageSize, int pageIndex, out int totalPage, out int totalCount, string p6)
        {
            return None(out totalPage, out totalCount);
        }
    }
}
