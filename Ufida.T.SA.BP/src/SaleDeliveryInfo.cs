/*
 * Counts how the detail lines of a sale delivery stand against an executed quantity that the
 * caller supplies per line. func gives the executed amount compared with Quantity, and func2 the
 * amount compared with Quantity2. Each method returns the number of completed lines and the number
 * of untouched lines; partly executed lines are counted in neither. For multi-unit lines without a
 * ChangeType1, the unit is loaded through the unit service and written back onto the line's unit.
 * SetVoucherCode runs a query and writes the codes it returns as a comma-separated list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Ufida.T.AA.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.BP
{
    public class SaleDeliveryInfo
    {
        /// <summary>
        /// Labor-cost lines always count as complete. A single-unit line is complete when its
        /// executed quantity is at least Quantity and Quantity is not null, and it is untouched
        /// when the executed quantity is 0, with null counting as 0. For example, Quantity 10 with
        /// 4 executed is counted in neither total.
        /// </summary>
        public static void GetSaleDeliveryExecuteInfo(SaleDeliveryDTO saleOrderDTO, out int completeCount, out int nodeliveryCount, Func<SaleDeliveryDetailDTO, decimal?> func, Func<SaleDeliveryDetailDTO, decimal?> func2)
        {
            completeCount = 0;
            nodeliveryCount = 0;
            foreach (SaleDeliveryDetailDTO saleDeliveryDetailDTO in saleOrderDTO.SaleDeliveryDetails)
            {
                if (saleDeliveryDetailDTO.Inventory.IsLaborCost)
                {
                    completeCount++;
                    continue;
                }
                if (saleDeliveryDetailDTO.Unit.IsSingleUnit)
                {
                    if (func(saleDeliveryDetailDTO).GetValueOrDefault() >= saleDeliveryDetailDTO.Quantity.GetValueOrDefault() && saleDeliveryDetailDTO.Quantity != null)
                    {
                        completeCount++;
                    }
                    else if (func(saleDeliveryDetailDTO).GetValueOrDefault() == 0)
                    {
                        nodeliveryCount++;
                    }
                }
                else
                {
                    if (saleDeliveryDetailDTO.Unit.ChangeType1 == null)
                    {
                        // Writes the looked-up ChangeType1 onto the line's unit, so the check
                        // below and any later caller see it without another lookup.
                        UnitDTO unitDTO = ServiceFactory.getService<Ufida.T.AA.Interface.IUnitService>().FindById(saleDeliveryDetailDTO.Unit.ID);
                        saleDeliveryDetailDTO.Unit.ChangeType1 = unitDTO.ChangeType1;
                    }
                    // For code "00", reaching either unit's quantity completes the line, while
                    // being untouched needs both executed amounts to be 0. Null quantities read as
                    // 0, so with Quantity2 null, func2's 0 >= 0 marks the line complete.
                    if (saleDeliveryDetailDTO.Unit.ChangeType1.Code == "00")
                    {
                        if (func(saleDeliveryDetailDTO).GetValueOrDefault() >= saleDeliveryDetailDTO.Quantity.GetValueOrDefault() || func2(saleDeliveryDetailDTO).GetValueOrDefault() >= saleDeliveryDetailDTO.Quantity2.GetValueOrDefault())
                        {
                            completeCount++;
                        }
                        else if (func(saleDeliveryDetailDTO).GetValueOrDefault() == 0 && func2(saleDeliveryDetailDTO).GetValueOrDefault() == 0)
                        {
                            nodeliveryCount++;
                        }
                    }
                    else if (func(saleDeliveryDetailDTO).GetValueOrDefault() >= saleDeliveryDetailDTO.Quantity.GetValueOrDefault() && saleDeliveryDetailDTO.Quantity != null)
                    {
                        completeCount++;
                    }
                    else if (func(saleDeliveryDetailDTO).GetValueOrDefault() == 0)
                    {
                        nodeliveryCount++;
                    }
                }
            }
        }
        /// <summary>
        /// When info is "InvoiceInfo", gift lines (IsPresent) count as complete and the labor-cost
        /// rule is skipped; otherwise labor-cost lines count as complete. Comparisons use absolute
        /// values so negative quantities work, for example Quantity -5 with -5 executed is
        /// complete. There is no null check on Quantity here, so a null Quantity reads as 0 and the
        /// line counts as complete.
        /// </summary>
        public static void GetExternDeliveryExecuteInfo(SaleDeliveryDTO saleOrderDTO, out int completeCount, out int nodeliveryCount, Func<SaleDeliveryDetailDTO, decimal?> func, Func<SaleDeliveryDetailDTO, decimal?> func2, string info)
        {
            completeCount = 0;
            nodeliveryCount = 0;
            foreach (SaleDeliveryDetailDTO saleDeliveryDetailDTO in saleOrderDTO.SaleDeliveryDetails)
            {
                //如果是开票信息，赠品算已开票
                if (info == "InvoiceInfo")
                {
                    if (saleDeliveryDetailDTO.IsPresent)
                    {
                        completeCount++;
                        continue;
                    }
                }
                else if (saleDeliveryDetailDTO.Inventory.IsLaborCost)
                {
                    completeCount++;
                    continue;
                }
                if (saleDeliveryDetailDTO.Unit.IsSingleUnit)
                {
                    if (Math.Abs(func(saleDeliveryDetailDTO).GetValueOrDefault()) >= Math.Abs(saleDeliveryDetailDTO.Quantity.GetValueOrDefault()))
                    {
                        completeCount++;
                    }
                    else if (func(saleDeliveryDetailDTO).GetValueOrDefault() == 0)
                    {
                        nodeliveryCount++;
                    }
                }
                else
                {
                    if (saleDeliveryDetailDTO.Unit.ChangeType1 == null)
                    {
                        UnitDTO unitDTO = ServiceFactory.getService<Ufida.T.AA.Interface.IUnitService>().FindById(saleDeliveryDetailDTO.Unit.ID);
                        saleDeliveryDetailDTO.Unit.ChangeType1 = unitDTO.ChangeType1;
                    }
                    if (saleDeliveryDetailDTO.Unit.ChangeType1.Code == "00")
                    {
                        if (Math.Abs(func(saleDeliveryDetailDTO).GetValueOrDefault()) >= Math.Abs(saleDeliveryDetailDTO.Quantity.GetValueOrDefault()) || Math.Abs(func2(saleDeliveryDetailDTO).GetValueOrDefault()) >= Math.Abs(saleDeliveryDetailDTO.Quantity2.GetValueOrDefault()))
                        {
                            completeCount++;
                        }
                        else if (func(saleDeliveryDetailDTO).GetValueOrDefault() == 0 && func2(saleDeliveryDetailDTO).GetValueOrDefault() == 0)
                        {
                            nodeliveryCount++;
                        }
                    }
                    else if (Math.Abs(func(saleDeliveryDetailDTO).GetValueOrDefault()) >= Math.Abs(saleDeliveryDetailDTO.Quantity.GetValueOrDefault()))
                    {
                        completeCount++;
                    }
                    else if (func(saleDeliveryDetailDTO).GetValueOrDefault() == 0)
                    {
                        nodeliveryCount++;
                    }
                }
            }
        }

        /// <summary>
        /// Runs strSql as given and appends "Code(VoucherName)" for each row, with a comma after
        /// every row except the last, so rows A/X and B/Y give A(X),B(Y). No rows gives "—". The
        /// content type is always set to DocNo.
        /// </summary>
        public static void SetVoucherCode(string strSql, Ufida.T.SA.DTO.MB.MBStateContent content5)
        {
            DataTable dataStore = Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findDataTable(strSql);
            StringBuilder sb = new StringBuilder();
            int count = 0;
            IList<string> voucherCodeList = new List<string>();
            foreach (DataRow dataRow in dataStore.Rows)
            {
                if (!voucherCodeList.Contains(dataRow["Code"].ToString()))
                {
                    count++;
                    sb.Append(dataRow["Code"].ToString());
                    sb.Append("(");
                    sb.Append(dataRow["VoucherName"].ToString());
                    sb.Append(")");
                    if (count != dataStore.Rows.Count)
                    {
                        sb.Append(",");
                    }
                }
            }
            if (string.IsNullOrEmpty(sb.ToString()))
            {
                content5.Value = "—";
            }
            else
            {
                content5.Value = sb.ToString();
            }
            content5.Type = "DocNo";
        }
    }
}
