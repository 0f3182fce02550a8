/*
 * Handles sales order write-backs and bulk property changes. When deliveries or logistics
 * documents change, it runs the per-line write-back, refreshes each order header's timestamp and,
 * for B2B-sourced orders, updates the linked ES_SaleOrder delivery status. The bulk-change path
 * runs in a fixed order: resolve the target order ids (from a query condition or a given list),
 * check every id list is numeric, check the property may be changed, narrow the ids to effective
 * orders the user may change, build and run the UPDATE SQL, and for delivery dates re-derive the
 * header date from its lines. Shared state is passed only through comma-separated id strings and
 * the DBSession from DBSessionFactory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Collections;
using System.Globalization;
using Ufida.T.EAP.Dal;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.EAP.Data;
using System.Data;
using Ufida.T.BAP.BusinessApplication.Util;
using Ufida.T.EAP.Domains;
using Ufida.T.SCM.Base;
using Ufida.T.GL.Interface;
using Ufida.T.GL.DTO;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.EAP.BPM.Interface;
using Ufida.T.SM.DTO;
using Ufida.T.EAP.BPM.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.AA.DTO;
using Ufida.T.SCM.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.ST.Interface;
using Ufida.T.ST.DTO;

using Ufida.T.EAP.Aop;
using Ufida.T.CS.Interface;
using Ufida.T.CS.DTO;
using Ufida.T.LM.Interface;
using Ufida.T.LM.DTO;
using Ufida.T.SA.BP;
using Ufida.T.SCM.BusinessApplication.LM;
using Ufida.T.EAP.Mutex.Interface;


namespace Ufida.T.SA.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;
    public partial class SaleOrderBP : AbstractSalesBP<SaleOrder, SaleOrderDTO, SaleOrderDetailDTO>
    {
        /// <summary>
        /// Attaches each voucher's serial-number ledger rows to it as the dynamic field
        /// "SnAccountDetails". Every DTO in voucherDtos gets a list, which is empty when the ledger
        /// has no rows for that voucher.
        /// </summary>
        private void JoinSerialNumbers(IList voucherDtos)
        {
            // Serial-number lookup only runs when serial-number management is switched on;
            // otherwise the DTOs are left untouched.
            if (!SCMOption.IsSerialNumberManage)
            {
                return;
            }

            var voucherTypeDTO = SCMVoucherType.GetVoucherType("SA03");

            var ids = voucherDtos.Cast<DTO>().Select(x => x.ID);

            // VoucherDetailId is aliased to SerialNumberMergeCode so the reader maps it onto that
            // SnAccountDetailDTO property. The rows are filtered by the SA03 voucher type and by
            // the IDs of all passed vouchers in one query.
            var sql = string.Format
                (
                    " SELECT b.VoucherID,s.IdInventory, b.VoucherDetailId As {0}, s.SNCode \r\n" +
                          "FROM dbo.ST_SNAccount_b b\r\n" +
                          "JOIN dbo.ST_SerialNumber s ON b.IdSerialNumber = s.id\r\n" +
                          "WHERE b.IdVoucherType={1}  AND  b.{2} IN ({3})",
                    "SerialNumberMergeCode", voucherTypeDTO.ID, "VoucherID", string.Join(",", ids)
                );

            List<SnAccountDetailDTO> spDetailList = DBSessionFactory.getDBSession().getReader(sql).ToList<SnAccountDetailDTO>();

            foreach (DTO item in voucherDtos)
            {
                // Rows are grouped in memory with SCMSystem.CompareId, not ==, because VoucherID
                // and the DTO ID may be boxed as different numeric types.
                List<SnAccountDetailDTO> findAll = spDetailList.FindAll(x => SCMSystem.CompareId(x.VoucherID, item.ID));

                item.SetFieldValue("SnAccountDetails", findAll);
            }
        }

        /// <summary>
        /// Writes back delivery lines to their sale orders, then syncs the B2B mirror table
        /// ES_SaleOrder for each touched order head. The order is skipped when the delivery itself
        /// came from B2B or when the order was not B2B-sourced.
        /// </summary>
        public void UpdateBackForSaleDelivery(SaleDeliveryDTO saleDeliveryDto, IList<SaleOrderDetailDTO> saleOrderDetails)
        {
            Dictionary<object, SaleOrderDTO> soHeadDTOs = ExecuteUpdateBack(saleOrderDetails);
            DBSession dbSession = DBSessionFactory.getDBSession();
            foreach (var keyValuePair in soHeadDTOs)
            {
                string strSql = "select DirectCallSource,ID,Code,VoucherState from SA_SaleOrder where id=" + keyValuePair.Key.ToString();
                DataTable dt = dbSession.findDataTable(strSql);
                string sourceDirectCallSource = string.Empty;
                string sourceCode = string.Empty;
                // When no SA_SaleOrder row is found, both values stay empty, so the B2B check
                // below skips this order.
                if (dt.Rows.Count > 0)
                {
                    if (dt.Rows[0]["DirectCallSource"] != System.DBNull.Value)
                    {
                        sourceDirectCallSource = dt.Rows[0]["DirectCallSource"].ToString();
                    }
                    if (dt.Rows[0]["Code"] != System.DBNull.Value)
                    {
                        // Quotes are doubled because the code is spliced into a string literal of
                        // the SQL below.
                        sourceCode = dt.Rows[0]["Code"].ToString().Replace("'", "''");
                    }
                }


                // A dynamic field set by the caller; the value "delete" (any case) selects the
                // deletion branch below.
                object operateType = saleDeliveryDto.GetDynamicFieldValue("__UpdateBackOperateType__");
                if (saleDeliveryDto.DirectCallSource != null && saleDeliveryDto.DirectCallSource.Id.Equals(SCMEnum.DirectCallSource.B2B.Id))
                {
                    continue;
                }
                if (sourceDirectCallSource == null || !(sourceDirectCallSource.Equals(SCMEnum.DirectCallSource.B2B.Id)))
                {
                    continue;
                }


                // Placeholders: {0} is the delivery status id, {1} is the sync log text and {2} is
                // the order code that matches PtVoucherCode.
                string sql = @"UPDATE dbo.ES_SaleOrder SET DeliveryStatus={0},SyncShipLog='{1}' WHERE PtVoucherCode='{2}' ";


                // On deletion, the ES_SaleOrder row is updated only if no more than one distinct
                // delivery document still has this order code as its sourceVoucherCode. {0} is the
                // log text and {1} is the order code.
                string manualDelete = @"IF (NOT EXISTS
                                                (
                                                    SELECT 1
                                                    FROM dbo.SA_SaleDelivery_b a 
									LEFT JOIN dbo.SA_SaleDelivery b ON a.idSaleDeliveryDTO=b.ID
                                                    WHERE b.sourceVoucherCode = '{1}'
									HAVING count ( distinct b.ID)>1	
                                                )
                                                    )
                                                    UPDATE dbo.ES_SaleOrder
                                                    SET DeliveryStatus = 51826,
                                                        SyncShipLog = '{0}'
                                                    WHERE PtVoucherCode = '{1}';
                                                                   ";
                if (operateType != null && operateType.ToString().ToLower() == "delete")
                {
                    sql = string.Format(manualDelete, "销货单手工删除", sourceCode);
                }
                else
                {
                    // On non-delete operations the status becomes ManualDelivery and SyncShipLog
                    // is cleared to an empty string.
                    sql = string.Format(sql, SCMEnum.DeliveryStatus.ManualDelivery.Id, string.Empty, sourceCode);
                }
                int rows = dbSession.executeNonQuery(sql);


            }
        }


        /// <summary>
        /// Runs Be.UpdateBack on each detail and collects the distinct order heads, keyed by head
        /// ID. For example, three details from orders 7, 7 and 9 give two entries, and each head's
        /// timestamp is refreshed only once.
        /// </summary>
        public Dictionary<object, SaleOrderDTO> ExecuteUpdateBack(IList<SaleOrderDetailDTO> saleOrderDetails)
        {
            Dictionary<object, SaleOrderDTO> soHeadDTOs = new Dictionary<object, SaleOrderDTO>();
            foreach (SaleOrderDetailDTO saleOrderDetail in saleOrderDetails)
            {
                Be.UpdateBack(saleOrderDetail);
                if (!soHeadDTOs.ContainsKey(saleOrderDetail.SaleOrder.ID))
                {
                    soHeadDTOs.Add(saleOrderDetail.SaleOrder.ID, saleOrderDetail.SaleOrder);
                    // The header timestamp is bumped once per head, on the first detail seen, so
                    // concurrent edits of that order detect the change.
                    SCMDB.UpdateHeadTs("SA_SaleOrder", saleOrderDetail.SaleOrder.ID.ToString(), null);
                }
            }
            return soHeadDTOs;
        }
        /// <summary>
        /// 物流单变更的时候反写
        /// </summary>
        /// <param name="dtoList"></param>
        public void UpdateBackByLMDelivery(IList<DTO> dtoList)
        {
            // The list type is decided by its first element only. When that element is a
            // SaleOrderDTO, every element is cast with "as", so an element of another type reaches
            // UpdateBack as null.
            if (dtoList.Count > 0)
            {
                if (dtoList[0] is SaleOrderDTO)
                {
                    for (int i = 0; i < dtoList.Count; i++)
                    {
                        // The order is first written back and then its related logistics
                        // information is refreshed, in that order, for each DTO.
                        this.UpdateBack(dtoList[i] as SaleOrderDTO);

                        SCMLMHelp.UpdateRelationVoucherLmInfo(dtoList[i] as SaleOrderDTO, true);
                    }
                }
            }
        }

        /// <summary>
        /// Reports whether any detail line of the targeted orders is closed (IsClose = 1). With
        /// isAll set, condition is an OQL filter that is first turned into an ID list; otherwise
        /// condition must already be a comma-separated order ID list. The remaining parameters are
        /// not used.
        /// </summary>
        public bool flagIsClose(string propertyName, string[] changeValue, bool isAll, string condition, string prefixStr, IList<string> headProperties, IList<string> detailProperties, string detailIds)
        {
            if (isAll == true)
            {
                // Anything from "order by" on is cut because the condition becomes a WHERE clause
                // inside a generated ID query.
                if (condition.Contains("order by"))
                {
                    condition = condition.Substring(0, condition.IndexOf("order by"));
                }

                // The grid's DTO paths are rewritten to the association name SaleOrderDetails,
                // which the OQL deep search expects.
                condition = condition.Replace("SaleOrderDTO.SaleOrderDetailDTO", "SaleOrderDetails").Replace("SaleOrderDetailDTO", "SaleOrderDetails");
                OqlCommand ques = new OqlCommand();
                ques.SelectOql = "[SaleOrderDTO].ID";
                ques.WhereOql = condition;
                condition = NewDTOSqlHelper.getDeepSearchSql(new SaleOrderDTO(), ques, false);
                UFTable findQueryRowIds = DBSessionFactory.getDBSession().findTable(condition);
                condition = string.Empty;
                // Matching IDs are concatenated as ", 5, 9" and then trimmed to "5, 9". The
                // leading blank on later parts still parses as a number in the checks that follow.
                if (findQueryRowIds != null && findQueryRowIds.DataTable != null && findQueryRowIds.DataTable.Rows.Count > 0)
                {
                    for (int j = 0; j < findQueryRowIds.DataTable.Rows.Count; j++)
                    {
                        condition += ", " + findQueryRowIds.DataTable.Rows[j][0];
                    }
                }
                else
                {
                    // An empty result aborts with a localized "no records found" message instead
                    // of changing nothing silently.
                    throw new Exception(BapResourceHelper.GetGlobalResourceText("SCM", "UA_ChangePropertySearchNull"));
                }
                condition = condition.TrimStart(", ".ToCharArray());
            }
            return flagIsClose(condition);
        }

        /// <summary>
        /// With a single order ID, exactly one detail row that is closed throws an exception, and
        /// several rows with any closed one return true. With several order IDs, each is queried on
        /// its own and the first closed row returns true. Otherwise the result is false.
        /// </summary>
        private bool flagIsClose(string condition)
        {
            // Every non-blank part must parse as a long before the IDs are spliced into SQL.
            CheckIdList(condition);
            DBSession dbSession = DBSessionFactory.getDBSession();
            string propertyValue = string.Empty;
            string strSql = string.Empty;
            string[] conditionStr = condition.Split(',');
            StringBuilder sbShowMessage = new StringBuilder();
            if (conditionStr != null && conditionStr.Length == 1)
            {
                // int.Parse works as a second numeric check on the lone ID; a value beyond int
                // range throws here.
                strSql = string.Format("SELECT IsClose FROM dbo.SA_SaleOrder_b WHERE idSaleOrderDTO IN ({0})", int.Parse(conditionStr[0]));
                DataTable dtCloseInfo = dbSession.findDataTable(strSql);
                if (dtCloseInfo.Rows.Count == 1 && SCMExt.ValueOf(dtCloseInfo.Rows[0], "IsClose").ToString().Equals("1"))
                {
                    throw new Exception("明细行已中止，无法变更！");
                }
                else if (dtCloseInfo.Rows.Count > 1)
                {
                    // Reached only when the single order has more than one detail row; a lone open
                    // row falls through to false.
                    for (int j = 0; j < dtCloseInfo.Rows.Count; j++)
                    {
                        if (SCMExt.ValueOf(dtCloseInfo.Rows[j], "IsClose").ToString().Equals("1"))
                        {
                            return true;
                        }
                    }
                }
            }
            if (conditionStr != null && conditionStr.Length > 1)
            {
                foreach (string eit in conditionStr)
                {
                    strSql = string.Format("SELECT IsClose,id FROM dbo.SA_SaleOrder_b WHERE idSaleOrderDTO IN ({0})", eit);
                    DataTable dtCloseInfo = dbSession.findDataTable(strSql);
                    for (int j = 0; j < dtCloseInfo.Rows.Count; j++)
                    {
                        if (SCMExt.ValueOf(dtCloseInfo.Rows[j], "IsClose").ToString().Equals("1"))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Bulk-change entry point. With isAll set, the OQL condition is turned into a
        /// comma-separated order ID list, and detailIds is replaced by every detail row ID of those
        /// orders, closed or not. Both are then passed to the overload that does the work.
        /// </summary>
        public void ExcuteChange(string propertyName, string[] changeValue, bool isAll, string condition, string prefixStr, IList<string> headProperties, IList<string> detailProperties, string detailIds)
        {
            if (isAll == true)
            {
                if (condition.Contains("order by"))
                {
                    condition = condition.Substring(0, condition.IndexOf("order by"));
                }

                condition = condition.Replace("SaleOrderDTO.SaleOrderDetailDTO", "SaleOrderDetails").Replace("SaleOrderDetailDTO", "SaleOrderDetails");
                OqlCommand ques = new OqlCommand();
                ques.SelectOql = "[SaleOrderDTO].ID";
                ques.WhereOql = condition;
                // Builds SQL that selects only the head IDs of orders matching the filter,
                // including filters on detail fields.
                condition = NewDTOSqlHelper.getDeepSearchSql(new SaleOrderDTO(), ques, false);
                DBSession dbsession1 = DBSessionFactory.getDBSession();
                UFTable findQueryRowIds = dbsession1.findTable(condition);
                condition = string.Empty;
                if (findQueryRowIds != null && findQueryRowIds.DataTable != null && findQueryRowIds.DataTable.Rows.Count > 0)
                {
                    for (int j = 0; j < findQueryRowIds.DataTable.Rows.Count; j++)
                    {
                        condition += ", " + findQueryRowIds.DataTable.Rows[j][0];
                    }
                }
                else
                {
                    throw new Exception(BapResourceHelper.GetGlobalResourceText("SCM", "UA_ChangePropertySearchNull"));
                }
                condition = condition.TrimStart(", ".ToCharArray());

                // Each order ID is queried separately, so the order of collected detail IDs
                // follows the order of head IDs.
                string[] conditionStr = condition.ToString().Split(',');
                string propertyValue = string.Empty;
                string strSql = string.Empty;
                StringBuilder sbChangeIds = new StringBuilder();

                foreach (string eit in conditionStr)
                {

                    strSql = string.Format("SELECT deliveryDate,id FROM dbo.SA_SaleOrder_b WHERE idSaleOrderDTO IN ({0})", eit);
                    var dtNotCloseIds = dbsession1.findDataTable(strSql);
                    for (int j = 0; j < dtNotCloseIds.Rows.Count; j++)
                    {
                        sbChangeIds.Append(SCMExt.ValueOf(dtNotCloseIds.Rows[j], "id").ToString());
                        sbChangeIds.Append(",");
                    }
                }
                string ids = sbChangeIds?.ToString() ?? "";
                // The trailing comma is dropped, so detail rows 11 and 12 give "11,12".
                detailIds = ids.Substring(0, ids.Length - 1);


            }
            ExcuteChange(propertyName, changeValue, condition, prefixStr, headProperties, detailProperties, isAll, detailIds);
        }
        /// <summary>
        /// Does the change: validate IDs and property, find the effective orders the user may
        /// change, filter delivery-date changes against the voucher date, run the UPDATE, and for
        /// delivery dates resync the header date from the lines. propertyName keeps the prefixStr
        /// marker for detail fields; changeValue[0] is the new value and changeValue[1] its type
        /// name.
        /// </summary>
        public void ExcuteChange(string propertyName, string[] changeValue, string condition, string prefixStr, IList<string> headProperties, IList<string> detailProperties, bool isAll, string detailIds)
        {
            CheckIdList(condition);
            CheckIdList(detailIds);
            var oldPropertyName = propertyName;

            bool isDetail = propertyName.Contains(prefixStr);
            bool isUserdef = propertyName.Contains("userdef");
            List<string> unProcessPropertyeValues = new List<string>();
            List<string> selectValues = new List<string>();

            string propertyValue = changeValue[0];

            DBSession dbSession = DBSessionFactory.getDBSession();
            // Throws if the property is not in the allowed head or detail list for its kind.
            ExcuteChangeValidate(propertyName, changeValue, condition, prefixStr, headProperties, detailProperties, dbSession);
            // Narrows the requested orders to effective orders of the permitted business types,
            // which gives "0" when none qualify.
            StringBuilder changeIds = SaleOrderBP.BuildChangeSaleOrderIds(condition, dbSession);
            // For a head delivery date, orders whose voucher date is later than the new date are
            // dropped. A single order in that state throws instead.
            if (propertyName == "DeliveryDate")
            {//如果交货日期小于单据日期或已中止就不能修改

                changeIds = new StringBuilder(this.dateIds(propertyName, changeValue, changeIds.ToString(), dbSession, detailIds));

            }

            // A detail delivery date first filters the orders the same way, then keeps only the
            // requested detail IDs that belong to the orders left.
            if (propertyName == "Detail_DeliveryDate")
            {
                //如果交货日期小于单据日期或已中止就不能修改
                changeIds = new StringBuilder(this.dateIds("DeliveryDate", changeValue, changeIds.ToString(), dbSession, detailIds));
                detailIds = this.dateIds(propertyName, changeValue, changeIds.ToString(), dbSession, detailIds);
            }

            // changeIds and detailIds are now the filtered lists, so the UPDATE touches only the
            // rows that passed validation.
            this.ExecuteChanging(isDetail, propertyName, prefixStr, changeValue, propertyValue, changeIds.ToString(), dbSession, isAll, detailIds);
            string[] iDetailIds = detailIds.ToString().Split(',');
            StringBuilder builderloop1 = new StringBuilder();
            StringBuilder builderloop2 = new StringBuilder();


            // After a delivery-date change the header date is re-derived per order, because header
            // and lines may now disagree.
            if (oldPropertyName == "Detail_DeliveryDate" || oldPropertyName == "DeliveryDate")
            {
                string strSql = string.Empty;
                string totalStr = string.Empty;
                foreach (string eit in changeIds.ToString().Split(','))
                {

                    strSql = string.Format("SELECT DISTINCT deliveryDate FROM dbo.SA_SaleOrder_b WHERE idSaleOrderDTO IN ({0})", eit);
                    var dt = dbSession.findDataTable(strSql);

                    // Lines with differing dates leave the header delivery date NULL; a single
                    // distinct date is copied to the header.
                    if (dt.Rows.Count > 1)
                    {
                        totalStr = $@"
                            UPDATE SA_SaleOrder SET DeliveryDate = NULL WHERE ID IN({eit});";
                        dbSession.executeNonQuery(totalStr);
                    }
                    else if (dt.Rows.Count == 1)
                    {
                        totalStr = $@"
                                UPDATE SA_SaleOrder SET DeliveryDate = (SELECT TOP 1 deliveryDate FROM dbo.SA_SaleOrder_b WHERE idSaleOrderDTO = {eit}) WHERE id = {eit};";
                        dbSession.executeNonQuery(totalStr);
                    }


                }
            }
        }

        /// <summary>
        /// Builds and runs one SQL batch for the change. Placeholders: {0} field, {1} literal
        /// value, {2} user ID, {3} user name, {4} login date, {5} order IDs, {6} ISNULL fallback
        /// and {7} detail IDs. The header change stamp (changerid, changer, changedate) is set only
        /// where the stored value differs from the new one; otherwise the old stamp is kept.
        /// </summary>
        private void ExecuteChanging(bool isDetail, string propertyName, string prefixStr, string[] changeValue, string propertyValue, string changeIds, DBSession dbSession, bool isAll, string detailIds)
        {
            string sql = string.Empty;
            // The ISNULL fallback for comparisons defaults to an empty string and switches to 0
            // for numeric kinds, so NULL and the fallback count as equal.
            string compareStr = "''";
            if (isDetail)
            {
                // Strips the detail marker so that the bare column name is used in the SQL.
                propertyName = propertyName.Replace(prefixStr, "");
                if (propertyName == "DeliveryDate")
                {
                    // A detail delivery date only updates open lines (IsClose = 0); the header
                    // stamp is not touched, and the header date is resynced by the caller
                    // afterwards.
                    sql = @"
                        UPDATE SA_SaleOrder_b SET {0} = {1}, updatedBy = {2}, updated = GETDATE()  WHERE IsClose = 0 AND
                        idSaleOrderDTO IN({5})";
                }
                else
                {
                    // Other detail fields stamp the header when any joined line differs, then
                    // update the open lines. The stamp uses a LEFT JOIN, so an order without lines
                    // compares NULL against the new value.
                    sql = @"
                        UPDATE SA_SaleOrder SET changerid = (CASE WHEN ISNULL(b.{0}, {6}) = ISNULL({1}, {6}) THEN a.changerid ELSE {2} END), updatedBy = {2}, changer = (CASE WHEN ISNULL(b.{0}, {6}) = ISNULL({1}, {6}) THEN a.changer ELSE '{3}' END), changedate = (CASE WHEN ISNULL(b.{0}, {6}) = ISNULL({1}, {6}) THEN a.changedate ELSE {4} END), updated = GETDATE()
                        FROM SA_SaleOrder a LEFT JOIN SA_SaleOrder_b b ON a.id = b.idSaleOrderDTO
                        WHERE
                        a.ID IN({5});;
                        UPDATE SA_SaleOrder_b SET {0} = {1}, updatedBy = {2}, updated = GETDATE()  WHERE IsClose = 0 AND
                        idSaleOrderDTO IN({5})";
                }

                // When specific detail IDs are given, the line UPDATE is also limited to them;
                // otherwise all open lines of the orders change.
                if (!string.IsNullOrEmpty(detailIds))
                {
                    sql = sql + @" AND id IN({7});";
                }
                else
                {
                    sql = sql + @" ;";
                }
            }
            else
            {
                // A head delivery date is written to both the header and all its open lines in one
                // batch.
                if (propertyName == "DeliveryDate")
                {//交货日期，表体也要修改
                    sql = @"
                        UPDATE SA_SaleOrder SET {0} = {1}, changerid = (CASE WHEN ISNULL(b.{0}, {6}) = ISNULL({1}, {6}) THEN a.changerid ELSE {2} END), updatedBy = {2}, changer = (CASE WHEN ISNULL(b.{0}, {6}) = ISNULL({1}, {6}) THEN a.changer ELSE '{3}' END), changedate = (CASE WHEN ISNULL(b.{0}, {6}) = ISNULL({1}, {6}) THEN a.changedate ELSE {4} END), updated = GETDATE()
                        FROM SA_SaleOrder a LEFT JOIN SA_SaleOrder_b b ON a.id = b.idSaleOrderDTO
                        WHERE
                        a.ID IN({5});
                        UPDATE SA_SaleOrder_b SET {0} = {1}, updatedBy = {2}, updated = GETDATE()  WHERE IsClose = 0 AND
                        idSaleOrderDTO IN({5})";

                }
                else
                {
                    // Plain header fields update only SA_SaleOrder, comparing the header's own
                    // column against the new value.
                    sql = @"
                        UPDATE SA_SaleOrder SET {0} = {1}, changerid = (CASE WHEN ISNULL({0}, {6}) = ISNULL({1}, {6}) THEN changerid ELSE {2} END), updatedBy = {2}, changer = (CASE WHEN ISNULL({0}, {6}) = ISNULL({1}, {6}) THEN changer ELSE '{3}' END), changedate = (CASE WHEN ISNULL({0}, {6}) = ISNULL({1}, {6}) THEN changedate ELSE {4} END), updated = GETDATE() WHERE
                        ID IN({5}); ";
                }

            }
            bool isWithQuot = false;
            // Decimal, Int and boolean types (case-insensitive) are left unquoted; isWithQuot
            // marks these kinds.
            if (string.Compare(changeValue[1], "Decimal", true) == 0 || string.Compare(changeValue[1], "Int", true) == 0 || string.Compare(changeValue[1], "boolean", true) == 0)
            {
                compareStr = "0";
                isWithQuot = true;
            }
            // An empty value clears the column to SQL NULL, whatever its type.
            if (string.IsNullOrEmpty(propertyValue))
            {
                propertyValue = "NULL";
            }
            else if (string.Compare(changeValue[1], "DateTime", true) == 0)
            {
                // User-defined date fields get a quoted string; other dates go through CONVERT
                // with style 120 (yyyy-mm-dd hh:mi:ss).
                if (propertyName.Contains("userdef"))
                {
                    propertyValue = "'" + propertyValue.Replace("'", "''") + "'";
                }
                else
                {
                    propertyValue = "CONVERT(DateTime,'" + propertyValue.Replace("'", "''") + "',120)";
                }

            }
            else if (string.Compare(changeValue[1], "Enum", true) == 0)
            {
                // Only the part before the first comma of an enum value is kept; for example,
                // "3,x" becomes 3.
                propertyValue = propertyValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries)[0];
            }
            else if (!isWithQuot)
            {
                // Text values get quotes doubled and are wrapped in quotes; for example, O'Brien
                // becomes 'O''Brien'.
                propertyValue = "'" + propertyValue.Replace("'", "''") + "'";
            }

            // Only letters, digits and underscores are accepted in the column name spliced into
            // the SQL.
            if (string.IsNullOrEmpty(propertyName) || !propertyName.All(c => char.IsLetterOrDigit(c) || c == '_'))
            {
                throw new ArgumentException("Invalid property name.");
            }
            // Numeric, boolean and enum values must parse as an invariant-culture decimal, so 12.5
            // passes and 12,5 fails.
            if ((isWithQuot || string.Compare(changeValue[1], "Enum", true) == 0) && propertyValue != "NULL")
            {
                decimal number;
                if (!decimal.TryParse(propertyValue, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                {
                    throw new ArgumentException("Invalid property value.");
                }
            }

            // The user name has its quotes doubled and the login date is formatted as an SQL
            // literal with seconds.
            sql = string.Format(sql, propertyName, propertyValue, TPContext.Current.User.UserID.ToString(), TPContext.Current.User.PersonName?.Replace("'", "''"), TPDateTime.ToSQL(TPContext.Current.User.LoginDate, TPDateTime.ToSQLStyle.withSeconds), changeIds.ToString(), compareStr, detailIds);
            dbSession.executeNonQuery(sql);

            SCMLog.WriteLog("WriteBack", false, "100");
        }
        /// <summary>
        /// Checks that a comma-separated list contains only long integers. Null or empty input
        /// passes, and blank parts such as the middle of "1,,2" are ignored.
        /// </summary>
        private static void CheckIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                return;
            }
            foreach (string part in ids.Split(','))
            {
                long value;
                if (!string.IsNullOrWhiteSpace(part) && !long.TryParse(part, out value))
                {
                    throw new ArgumentException("Invalid id list.");
                }
            }
        }

        /// <summary>
        /// Filters IDs for delivery-date changes. For "DeliveryDate" it returns the order IDs whose
        /// voucher date is not after the new date. For "Detail_DeliveryDate" it returns the
        /// requested detail IDs that belong to those orders. If nothing remains it returns "0",
        /// which keeps the SQL IN list valid.
        /// </summary>
        private string dateIds(string propertyName, string[] changeValue, string condition, DBSession dbSession, string detailIds)
        {
            string[] conditionStr = condition.Split(',');
            string[] iDetailIds = detailIds.ToString().Split(',');
            StringBuilder sbChangeIds = new StringBuilder();
            string strChangeIds;
            if (propertyName == "DeliveryDate")
            {
                // With exactly one order, an invalid date is reported to the user as an error;
                // with several, the invalid orders are skipped.
                if (conditionStr != null && conditionStr.Length == 1)
                {
                    if (compareDate(propertyName, changeValue, conditionStr[0]))
                    {
                        throw new Exception("预计交货日期必须大于等于单据日期，请重新输入！");
                    }
                }
                foreach (string eit in conditionStr)
                {
                    if (!compareDate(propertyName, changeValue, eit))
                    {
                        sbChangeIds.Append(eit);
                        sbChangeIds.Append(",");
                    }
                }
            }
            if (propertyName == "Detail_DeliveryDate")
            {
                string propertyValue = string.Empty;
                string strSql = string.Empty;
                foreach (string eit in conditionStr)
                {
                    if (!compareDate(propertyName, changeValue, eit))
                    {
                        strSql = string.Format("SELECT id FROM dbo.SA_SaleOrder_b WHERE idSaleOrderDTO IN ({0})", eit);
                        var dt = dbSession.findDataTable(strSql);
                        for (int j = 0; j < dt.Rows.Count; j++)
                        {
                            // A detail row is kept only if its ID text exactly matches an entry in
                            // detailIds; for example, " 12" with a leading blank would not match
                            // "12".
                            if (Array.IndexOf(iDetailIds, SCMExt.ValueOf(dt.Rows[j], "id").ToString()) >= 0)
                            {
                                sbChangeIds.Append(SCMExt.ValueOf(dt.Rows[j], "id").ToString());
                                sbChangeIds.Append(",");
                            }
                        }
                    }
                }
            }
            strChangeIds = sbChangeIds?.ToString() ?? "";
            if (strChangeIds == "")
            {
                return "0";
            }
            return strChangeIds.Substring(0, strChangeIds.Length - 1);
        }
        /// <summary>
        /// Returns true when the order's voucher date is later than the new delivery date in
        /// changeValue[0]. An unknown order or an empty value gives false; propertyName is not
        /// used.
        /// </summary>
        private bool compareDate(string propertyName, string[] changeValue, string id)
        {
            // Loads the whole order, with its associations and detail data, just to read
            // VoucherDate.
            var sa = new NewDTOPersister().SearchByID(new SaleOrderDTO(), id, new OqlCommand()
            {
                IncludeAssociation = true,
                StandardLevel = 2,
                WithDetailData = true
            }) as SaleOrderDTO;
            if (sa == null)
            {
                return false;
            }
            string propertyValue = changeValue[0];
            if (propertyValue != "")
            {
                DateTime deliveryDate = Convert.ToDateTime(propertyValue);
                // Convert.ToDateTime uses the current culture and throws on text it cannot parse.
                if (DateTime.Compare(sa.VoucherDate, deliveryDate) > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 验证变更属性
        /// </summary>
        /// <param name="propertyName">变更属性名称</param>
        /// <param name="changeValue">变更属性值</param>
        /// <param name="condition">过滤条件</param>
        /// <param name="prefixStr">明细属性前缀</param>
        /// <param name="headProperties">允许变更的表头属性集合</param>
        /// <param name="detailProperties">允许变更的表体属性集合</param>
        /// <param name="dbSession">数据库会话</param>
        private void ExcuteChangeValidate(string propertyName, string[] changeValue, string condition, string prefixStr, IList<string> headProperties, IList<string> detailProperties, DBSession dbSession)
        {
            bool propertyIsAllowed = false;

            bool isDetail = propertyName.Contains(prefixStr);
            bool isUserdef = propertyName.Contains("userdef");
            // For detail fields the marker is stripped before the lookup, so the allowed-detail
            // list holds bare column names.
            if (isDetail)
            {
                propertyName = propertyName.Replace(prefixStr, string.Empty);
                if (detailProperties.Contains(propertyName))
                {
                    propertyIsAllowed = true;
                }
            }
            else if (headProperties.Contains(propertyName))
            {
                propertyIsAllowed = true;
            }
            // Any name containing "userdef" is allowed, whatever the allowed lists say.
            if (isUserdef)
            {
                propertyIsAllowed = true;
            }

            //验证属性是否允许变更
            if (!propertyIsAllowed)
            {
                throw new Exception(BapResourceHelper.GetGlobalResourceText("SCM", "UA_ChangePropertyNotAllowed"));
            }
        }

        /// <summary>
        /// 构造变更标题ID
        /// </summary>
        /// <param name="condition">过滤条件</param>
        /// <param name="dbSession">数据库会话</param>
        /// <returns></returns>
        private static StringBuilder BuildChangeSaleOrderIds(string condition, DBSession dbSession)
        {
            StringBuilder sbSql = new StringBuilder();
            StringBuilder types = new StringBuilder();
            // Business types 65 and 66 are allowed only when the user has the SA03 "Change"
            // function right; without it, no types are added and the SELECT text stays empty.
            if (SCMAuth.HaveFucAuth("SA03", "Change"))
            {
                types.Append(",65");
                types.Append(",66");
            }
            // When the hold-row service reports a maker-based restriction for the user, only
            // orders they created are included.
            bool isManualFilter = (ServiceFactory.getService() as IHoldRowAuthService).IsHasVoucherByMaker(TPContext.Current.User.UserID);
            string manualFilterSql = " 1=1 ";
            if (isManualFilter)
            {
                manualFilterSql = " makerid=" + TPContext.Current.User.UserID + "";
            }
            if (!string.IsNullOrEmpty(types.ToString()))
            {
                // Types.Remove(0, 1) drops the leading comma, so ",65,66" becomes "65,66". Only
                // orders in the effective voucher state are selected.
                sbSql.AppendFormat("SELECT code,id FROM SA_SaleOrder WHERE ID IN ({0}) AND idBusinessType IN({1}) AND VoucherState = {2} AND {3}", condition, types.Remove(0, 1).ToString(),
                    VoucherState.Effective.Id, manualFilterSql);
            }
            DataTable dt = dbSession.findDataTable(sbSql.ToString());
            StringBuilder builderloop = new StringBuilder();
            // No qualifying rows give "0", so later IN (...) clauses stay valid SQL.
            if (dt == null || dt.Rows.Count == 0)
            {
                builderloop.Append(",0");
            }
            else
            {
                foreach (DataRow eit in dt.Rows)
                {
                    builderloop.Append(",");
                    builderloop.Append(eit["id"].ToString());
                }
            }
            // The leading comma is removed, so ",7,12" becomes "7,12" and ",0" becomes "0".
            builderloop.Remove(0, 1);
            return builderloop;
        }
    }
}
