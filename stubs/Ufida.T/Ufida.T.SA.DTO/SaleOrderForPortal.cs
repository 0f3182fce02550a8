// Stand-in for Ufida.T.SA.DTO.SaleOrderForPortal, which no part holds: the portal's queries of the sale orders that may
// still be delivered or sent out (written from SaleOrderBP's calls).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ufida.T.SA.DTO
{
    public class SaleOrderForPortal
    {
        public SaleOrderForPortal()
        {
        }

        /// <summary>The queries over the orders of the BP.</summary>
        public SaleOrderForPortal(Ufida.T.SA.BP.AbstractSalesBP<Ufida.T.SA.BE.SaleOrder, SaleOrderDTO, SaleOrderDetailDTO> p0)
        {
            bp = p0;
        }

        private readonly Ufida.T.SA.BP.AbstractSalesBP<Ufida.T.SA.BE.SaleOrder, SaleOrderDTO, SaleOrderDetailDTO> bp;

        /// <summary>The lines (fields of the select, in the order, rows beginIndex..endIndex from 1; all where endIndex is 0 or
        /// less) of audited orders that are open and not all sent out (SaleOutQuantity below Quantity) and meet the where,
        /// and how many there are.</summary>
        public Ufida.T.EAP.Data.UFTable GetSaleOrderUnOut(string selectField, string orderOql, int beginIndex, int endIndex, string whereOql, out int count)
        {
            return Slice(Lines(selectField, "SaleOutQuantity", whereOql, orderOql), beginIndex, endIndex, out count);
        }

        /// <summary>The same of the orders that hold such lines (the where and order over the orders).</summary>
        public Ufida.T.EAP.Data.UFTable GetSaleOrderUnOutOnlyHeader(string selectField, string orderOql, int beginIndex, int endIndex, string whereOql, out int count)
        {
            return Slice(Heads(selectField, "SaleOutQuantity", whereOql, orderOql), beginIndex, endIndex, out count);
        }

        /// <summary>How many such lines there are.</summary>
        public int GetSaleOrderUnOutCountDetail()
        {
            return Lines("SaleOrderDetailDTO.ID", "SaleOutQuantity", null, null).Count;
        }

        /// <summary>How many orders hold such lines.</summary>
        public int GetSaleOrderUnOutCountHeader()
        {
            return Heads("SaleOrderDTO.ID", "SaleOutQuantity", null, null).Count;
        }

        /// <summary>How many lines of audited orders are open and not all delivered (ExecutedQuantity, which the deliveries
        /// give back, below Quantity).</summary>
        public int GetSaleOrderUnDeliveryCountDetail()
        {
            return Lines("SaleOrderDetailDTO.ID", "ExecutedQuantity", null, null).Count;
        }

        /// <summary>How many orders hold such lines.</summary>
        public int GetSaleOrderUnDeliveryCountHeader()
        {
            return Heads("SaleOrderDTO.ID", "ExecutedQuantity", null, null).Count;
        }

        /// <summary>Such lines, as GetSaleOrderUnOut gives its own.</summary>
        public Ufida.T.EAP.Data.UFTable GetSaleOrderUnDelivery(string selectField, string orderOql, int beginIndex, int endIndex, string whereOql, out int count)
        {
            return Slice(Lines(selectField, "ExecutedQuantity", whereOql, orderOql), beginIndex, endIndex, out count);
        }

        /// <summary>The orders that hold such lines, as GetSaleOrderUnOutOnlyHeader gives its own.</summary>
        public Ufida.T.EAP.Data.UFTable GetSaleOrderUnDeliveryOnlyHeader(string selectField, string orderOql, int beginIndex, int endIndex, string whereOql, out int count)
        {
            return Slice(Heads(selectField, "ExecutedQuantity", whereOql, orderOql), beginIndex, endIndex, out count);
        }

        private Ufida.T.EAP.Data.UFTable Lines(string selectField, string executed, string whereOql, string orderOql)
        {
            string where = "SaleOrder.VoucherState = '" + VoucherState.Effective.Id + "' And SaleOrderDetailDTO.IsClose = 0 And abs(isnull(SaleOrderDetailDTO."
                + executed + ",0)) < abs(isnull(SaleOrderDetailDTO.Quantity,0))" + (string.IsNullOrWhiteSpace(whereOql) ? string.Empty : " And (" + whereOql + ")");
            return bp.Be.FindDetailTable(selectField, where + Order(orderOql));
        }

        private Ufida.T.EAP.Data.UFTable Heads(string selectField, string executed, string whereOql, string orderOql)
        {
            var ids = new List<string>();
            foreach (System.Data.DataRow row in Lines("SaleOrder.ID as IdSaleOrderDTO", executed, null, null).DataTable.Rows)
            {
                string id = "'" + Convert.ToString(row["IdSaleOrderDTO"]).Replace("'", "''") + "'";
                if (!ids.Contains(id)) ids.Add(id);
            }
            string where = ids.Count == 0 ? "1=0" : "SaleOrderDTO.ID IN (" + string.Join(",", ids) + ")";
            return bp.Be.FindTable(selectField, where + (string.IsNullOrWhiteSpace(whereOql) ? string.Empty : " And (" + whereOql + ")") + Order(orderOql));
        }

        private static string Order(string orderOql)
        {
            if (string.IsNullOrWhiteSpace(orderOql)) return string.Empty;
            return System.Text.RegularExpressions.Regex.IsMatch(orderOql, @"^\s*order\s+by\b", System.Text.RegularExpressions.RegexOptions.IgnoreCase) ? " " + orderOql : " order by " + orderOql;
        }

        private static Ufida.T.EAP.Data.UFTable Slice(Ufida.T.EAP.Data.UFTable all, int beginIndex, int endIndex, out int count)
        {
            count = all.DataTable.Rows.Count;
            if (endIndex <= 0) return all;
            System.Data.DataTable page = all.DataTable.Clone();
            foreach (System.Data.DataRow row in all.DataTable.Rows.Cast<System.Data.DataRow>().Skip(Math.Max(beginIndex, 1) - 1).Take(endIndex - Math.Max(beginIndex, 1) + 1))
            {
                page.ImportRow(row);
            }
            return new Ufida.T.EAP.Data.UFTable(page);
        }
    }
}
