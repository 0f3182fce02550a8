/*
 * Checks the sale order codes cited on imported sale delivery lines and links each line to its
 * order. AddErrList collects the non-empty codes and sets WhereSql for opening deliveries.
 * FindErrorCode then looks the codes up in batches among effective orders and returns those it
 * cannot find. If any code is missing, one error listing them is added and the method stops;
 * otherwise each line receives its order's ID and a detail ID. FindErrorCode reads WhereSql, so
 * WhereSql must be set before the lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Dal;
using System.Data;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.SA.BE;
using Ufida.T.EAP.DataStruct;

namespace Ufida.T.SA.BP
{
    public class SaleOrderCodeCheck : IImportCheck
    {
        void IImportCheck.Check(Ufida.T.EAP.Domains.DTO dto, IList<Exception> errList)
        {
            AddErrList(dto, errList);
        }

        private void AddErrList(Ufida.T.EAP.Domains.DTO dto, IList<Exception> errList)
        {
            IList<string> list = new List<string>();
            // Reset on every call so that a filter left from an earlier opening delivery does not
            // carry over into this one.
            WhereSql = string.Empty;
            if (dto is SaleDeliveryDTO)
            {
                foreach (SaleDeliveryDetailDTO CurrDTO in (dto as SaleDeliveryDTO).SaleDeliveryDetails)
                {
                    if (!string.IsNullOrEmpty(CurrDTO.SaleOrderCode))
                    { list.Add(CurrDTO.SaleOrderCode); }
                }
                if ((dto as SaleDeliveryDTO).IsBeforeSystemInuse)
                {
                    // For opening deliveries, only orders dated before the system in-use date
                    // qualify.
                    WhereSql = " and a.voucherdate < '" + TPDateTime.ToString(SaleOption.SystemInuseDate
                        , TPDateTime.ToStringStyle.YMD) + "'";
                }
            }
            if (list.Count > 0)
            {
                Dictionary<string, SaleOrderInfo> dicOrderInfo;
                IList<string> errCodeList = FindErrorCode(list, out dicOrderInfo);
                if (errCodeList.Count > 0)
                {
                    // Codes are joined with "、", as in A、B. A missing code cited on several lines
                    // is listed once for each line.
                    errList.Add(new Exception("以下销售订单号不存在：" + errCodeList.Aggregate((string a, string b) => { return a + "、" + b; })));
                    return;
                }
                if (dicOrderInfo.Count > 0)
                {
                    // Lines are matched by code again, so every line citing the same order gets
                    // the same SaleOrderId and SaleOrderDetailId, replacing any values already on
                    // the line.
                    foreach (SaleDeliveryDetailDTO CurrDTO in (dto as SaleDeliveryDTO).SaleDeliveryDetails)
                    {
                        if (!string.IsNullOrEmpty(CurrDTO.SaleOrderCode) && dicOrderInfo.ContainsKey(CurrDTO.SaleOrderCode))
                        {
                            CurrDTO.SaleOrderId = dicOrderInfo[CurrDTO.SaleOrderCode].ID;
                            CurrDTO.SaleOrderDetailId = dicOrderInfo[CurrDTO.SaleOrderCode].DetailID;
                        }
                    }
                }
            }
        }

        public string WhereSql { get; set; }

        #region 编码有效性检查方法
        /// <summary>
        /// Holds the ID of a matched order and the detail id returned for it by the lookup.
        /// </summary>
        class SaleOrderInfo
        {
            public int ID { get; set; }
            public string Code { get; set; }
            public int DetailID { get; set; }
        }

        private IList<string> FindErrorCode(IList<string> saleOrderCodeList, out Dictionary<string, SaleOrderInfo> dicSaleOrderInfo)
        {
            int s_count = 0;
            IList<string> correctCodeList = new List<string>();
            dicSaleOrderInfo = new Dictionary<string, SaleOrderInfo>();
            IList<string> splituids = new List<string>();
            StringBuilder sb = new StringBuilder();
            for (var i = 0; i < saleOrderCodeList.Count; i++)
            {
                if (s_count != 0)
                { sb.Append(","); }
                // Each code is quoted, with embedded single quotes doubled. Batches close at 100
                // codes, so 250 codes become three IN lists of 100, 100 and 50.
                sb.Append("'" + saleOrderCodeList[i].Replace("'", "''") + "'");
                ++s_count;
                if (s_count == 100)
                {
                    splituids.Add(sb.ToString());
                    sb = new StringBuilder();
                    s_count = 0;
                }
            }
            if (sb.Length > 0)
            {
                splituids.Add(sb.ToString());
            }
            foreach (string codes in splituids)
            {
                // Grouping by order ID with min(b.id) gives one row per order, carrying its lowest
                // detail-line id. Only orders in the Effective voucher state count, and WhereSql
                // narrows them further.
                string sql = "select max(a.code) as code,a.ID as ID,min(b.id) as detailId from SA_SaleOrder a " +
                    @"left join SA_SaleOrder_b b ON a.id = b.idSaleOrderDTO where a.code in (" + codes
                    + ") and a.voucherstate=" + VoucherState.Effective.Id + WhereSql + " group by a.ID";
                DataTable existedCodes = DBSessionFactory.getDBSession().findDataTable(sql);
                if (existedCodes != null)
                {
                    foreach (DataRow r in existedCodes.Rows)
                    {
                        // The first row for a code wins, so when several orders share a code, the
                        // earliest row returned is kept.
                        if (r["code"] != null && r["code"] != DBNull.Value
                            && !dicSaleOrderInfo.ContainsKey(r["code"].ToString()))
                        {
                            correctCodeList.Add(r["code"].ToString());
                            dicSaleOrderInfo.Add(r["code"].ToString()
                                , new SaleOrderInfo { ID = Convert.ToInt32(r["ID"].ToString()),
                                    DetailID= Convert.ToInt32(r["detailId"].ToString())});
                        }
                    }
                }
            }
            IList<string> errList = new List<string>();
            // When nothing matched, the input list itself is returned as the error list.
            if (correctCodeList == null || correctCodeList.Count == 0)
            {
                errList = saleOrderCodeList;
                return errList;
            }

            foreach (string code in saleOrderCodeList)
            {
                // Codes are compared as exact strings against the codes the query returned.
                if (!correctCodeList.Contains(code))
                {
                    errList.Add(code);
                }
            }
            return errList;
        }
        #endregion
    }
}
