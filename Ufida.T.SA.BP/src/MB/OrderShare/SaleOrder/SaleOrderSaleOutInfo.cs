/*
 * Builds the stock-out status block for a sale order on the mobile view. FindInfo returns null
 * when the block is not enabled, when the process-merge option is on, for the state and return
 * type marked by the inline comments, or when no detail line is a non-labor item. Otherwise it
 * sums the stock-out quantities recorded against each order line and stores them on the detail
 * DTOs as the dynamic fields recordquantity and recordquantity2.
 * SaleOrderInfo.GetSaleOrderExecuteInfo then counts lines from those fields to pick the state
 * text. Quantity and document-code rows are added only when IsGetFollowState was set to true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Interface;
using Ufida.T.SA.DTO;
using Ufida.T.SA.DTO.MB;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.Interface;

namespace Ufida.T.SA.BP.MB.OrderShare.SaleOrder
{
    public class SaleOrderSaleOutInfo : SaleOrderContex, IOrderShareVoucherInfo
    {
        bool getFollowState;
        /// <summary>
        /// 取已处理状态时是否读取跟进状态
        /// </summary>
        public bool IsGetFollowState { set { getFollowState = value; } }
        /// <summary>
        /// 取单据已处理状态（此处已处理状态，指已出库处理数量大于或等于零）
        /// </summary>
        /// <param name="saleOrderDTO">订单DTO（包含详细信息）</param>
        /// <returns></returns>
        public MBState FindInfo(SaleOrderDTO saleOrderDTO)
        {
            if (!templateInfo.Contains("SaleOutInfo"))
                return null;

            if (SCMOption.HasSAProcessMerge())
                return null;

            //草稿不显示
            if (saleOrderDTO.VoucherState != null && saleOrderDTO.VoucherState.Id == "181")
                return null;

            //退货单不显示
            if (saleOrderDTO.ReturnOrderType != null && saleOrderDTO.ReturnOrderType.Code == "00")//非售后服务订单
                return null;

            // An order whose lines are all labor cost items, or that has no lines, has nothing to
            // issue, so no block is shown.
            if (saleOrderDTO.SaleOrderDetails.Where(a => !a.Inventory.IsLaborCost).Count() == 0)
                return null;

            MBState result = new MBState();
            result.StateTitle = ShowTitle;
            int excuteNumber = 0;
            int finishNumber = 0;
            decimal docNum = 0;
            DBSession session = DBSessionFactory.getDBSession();
            // Groups the stock-out relation rows per source order line, filtered to fixed record
            // and source voucher types, so each order line gets one pair of summed quantities.
            string saleOurSql = @"select sum(ST_RDRecordSourceRelation.quantity) as quantity,sum(ST_RDRecordSourceRelation.quantity2) as quantity2,ST_RDRecordSourceRelation.sourceVoucherDetailId 
            from ST_RDRecordSourceRelation
            left join ST_RDRecord ON ST_RDRecordSourceRelation.voucherId=ST_RDRecord.id 
            where ST_RDRecordSourceRelation.sourceVoucherId = {0} and ST_RDRecord.idvouchertype=19
            and ST_RDRecordSourceRelation.idsourcevouchertype = 43 group by ST_RDRecordSourceRelation.sourceVoucherDetailId";
            saleOurSql = string.Format(saleOurSql, saleOrderDTO.ID.ToString());
            DataTable dataTable = session.findDataTable(saleOurSql);
            Dictionary<string, ExecuteQuantity> dic = new Dictionary<string, ExecuteQuantity>();
            foreach (DataRow recordRow in dataTable.Rows)
            {
                ExecuteQuantity executeQuantity = new ExecuteQuantity();
                if (recordRow["quantity"] != DBNull.Value)
                    executeQuantity.Quanlitity = Convert.ToDecimal(recordRow["quantity"]);
                else
                    executeQuantity.Quanlitity = 0;

                if (recordRow["quantity2"] != DBNull.Value)
                    executeQuantity.Quanlitity2 = Convert.ToDecimal(recordRow["quantity2"]);
                else
                    executeQuantity.Quanlitity2 = 0;

                // docNum totals the first-unit quantity over all lines; it drives the not-issued
                // override below.
                docNum += executeQuantity.Quanlitity ?? 0;
                // The GROUP BY gives one row per sourceVoucherDetailId, so each key is added once.
                dic.Add(recordRow["sourceVoucherDetailId"].ToString(), executeQuantity);
            }

            // Every line gets both fields, with 0 when nothing was issued, so the later
            // GetFieldValue("recordquantity") reads always find a value.
            foreach (SaleOrderDetailDTO detailDTO in saleOrderDTO.SaleOrderDetails)
            {
                if (dic.ContainsKey(detailDTO.ID.ToString()))
                {
                    detailDTO.SetFieldValue("recordquantity", dic[detailDTO.ID.ToString()].Quanlitity);
                    detailDTO.SetFieldValue("recordquantity2", dic[detailDTO.ID.ToString()].Quanlitity2);
                }
                else
                {
                    detailDTO.SetFieldValue("recordquantity", 0);
                    detailDTO.SetFieldValue("recordquantity2", 0);
                }
            }

            // excuteNumber and finishNumber come back as out values and are compared with the full
            // detail count, labor cost lines included. For example, with 3 lines and excuteNumber
            // 3 the text is "已出库"; with excuteNumber 1 and finishNumber 3 it is "未出库"; otherwise
            // it is "部分出库".
            SaleOrderInfo.GetSaleOrderExecuteInfo(saleOrderDTO, out excuteNumber, out finishNumber, a => Convert.ToDecimal(a.GetFieldValue("recordquantity").ToString()), a => Convert.ToDecimal(a.GetFieldValue("recordquantity").ToString()));
            if (excuteNumber == saleOrderDTO.SaleOrderDetails.Count)
            {
                result.StateValue = "已出库";
            }
            else if (finishNumber == saleOrderDTO.SaleOrderDetails.Count)
            {
                result.StateValue = "未出库";
            }
            else
            {
                result.StateValue = "部分出库";
            }

            // Applied after the line-count checks: if the summed first-unit quantity is zero, e.g.
            // no stock-out rows exist, the text becomes "未出库" whatever the counts gave.
            if (docNum == 0)
            {
                result.StateValue = "未出库";
            }

            // Without follow state, only the title and the state text are returned.
            if (!getFollowState)
            {
                return result;
            }

            MBStateContent content1 = new MBStateContent();
            content1.Title = "订货数量";
            // The ordered quantity sums every line, labor cost lines included.
            content1.Value = SCMFormat.FormatQuantityIsControlQuantityValidDecimal(saleOrderDTO.SaleOrderDetails.Sum(a => a.Quantity)).ToString();
            result.StateContent.Add(content1);

            MBStateContent content3 = new MBStateContent();
            content3.Title = "出库数量";
            content3.Value = SCMFormat.FormatQuantityIsControlQuantityValidDecimal(saleOrderDTO.SaleOrderDetails.Sum(a => Convert.ToDecimal(a.GetFieldValue("recordquantity").ToString()))).ToString();
            result.StateContent.Add(content3);

            MBStateContent content2 = new MBStateContent();
            content2.Title = "待出库数量";
            // The pending quantity skips labor cost lines. A closed line with positive Quantity
            // adds ExecutedQuantity minus issued when that is positive, e.g. 8 executed and 5
            // issued adds 3. An open positive line adds Quantity minus issued when positive, e.g.
            // 10 and 4 adds 6. A line with zero or negative Quantity adds the difference only when
            // it is negative, e.g. -5 and 0 adds -5.
            decimal wsq = 0;
            foreach (SaleOrderDetailDTO vd in saleOrderDTO.SaleOrderDetails)
            {
                if (!vd.Inventory.IsLaborCost)
                {
                    if (vd.IsClose)
                    {
                        if (vd.Quantity > 0 && (vd.ExecutedQuantity - Convert.ToDecimal(vd.GetFieldValue("recordquantity").ToString())) > 0)
                        {

                            wsq = wsq + (vd.ExecutedQuantity - Convert.ToDecimal(vd.GetFieldValue("recordquantity").ToString())) ?? 0;
                        }
                    }
                    else if (vd.Quantity > 0)
                    {
                        if ((vd.Quantity - Convert.ToDecimal(vd.GetFieldValue("recordquantity").ToString())) > 0)
                        {
                            wsq = wsq + (vd.Quantity - Convert.ToDecimal(vd.GetFieldValue("recordquantity").ToString()) ?? 0);
                        }
                    }
                    else
                    {
                        if ((vd.Quantity - Convert.ToDecimal(vd.GetFieldValue("recordquantity").ToString())) < 0)
                        {
                            wsq = wsq + (vd.Quantity - Convert.ToDecimal(vd.GetFieldValue("recordquantity").ToString()) ?? 0);
                        }
                    }

                }
            }
            content2.Value = SCMFormat.FormatQuantityIsControlQuantityValidDecimal(wsq).ToString();
            result.StateContent.Add(content2);

            // Lists the code and state name of each stock-out record linked to this order. The
            // query and content4 go to SaleOrderInfo.SetVoucherCode, which receives the DocNo row.
            string sql = @"select b.code as Code,c.Name as VoucherName from ST_RDRecordSourceRelation a
            left join ST_RDRecord b ON a.voucherId = b.id
            left join eap_EnumItem c ON c.id = b.voucherState
            where b.idvouchertype=19 and  a.idsourcevouchertype = 43 and a.sourceVoucherId = " + saleOrderDTO.ID.ToString();

            MBStateContent content4 = new MBStateContent();
            content4.Title = "出库单号";
            content4.Type = "DocNo";

            SaleOrderInfo.SetVoucherCode(sql, content4);
            result.StateContent.Add(content4);

            return result;
        }
    }
}
