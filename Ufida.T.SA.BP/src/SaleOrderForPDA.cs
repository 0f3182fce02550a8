/*
 * Builds the sale-order header and line tables that a mobile client uses to create sale outbound
 * vouchers. It extends the caller's condition with fixed filters and passes fixed field lists and
 * options to the SaleOrderBP given to the constructor. The two tables it gets back are returned
 * keyed by their database table names. Every query goes through that SaleOrderBP, so the
 * constructor must receive a usable one.
 */
using System.Collections.Generic;

using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Entity;
using Ufida.T.SA.DTO;
using Ufida.T.SCM.Base;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 移动方案包使用
    /// </summary>
    public class SaleOrderForPDA
    {
        private SaleOrderBP bp;//使用SaleOrder的BP的接口

        public SaleOrderForPDA(SaleOrderBP saleOrderBp)
        {
            bp = saleOrderBp;
        }

        /// <summary>
        /// 获取销售单用于生成销售出库
        /// </summary>
        /// <returns>主表和明细表</returns>
        public Dictionary<string, UFTable> GetSaleOrderDTOs(string whereSql)
        {
            ServiceFactory.getService();
            Dictionary<string, UFTable> result = new Dictionary<string, UFTable>();
            // The selection is made in the context of a sale outbound voucher of the common
            // business type, which FindForSelection receives together with the field lists.
            var voucherType = VoucherType.SaleOut;
            var busiType = BusinessType.Common;
            IDictionary<string, object> dict = new Dictionary<string, object>();
            //判断该销售出库是否是制单单据，若是制造系统进入，生成出库单时需要对工件条件加以限制
            if (SCMOption.GetBoolAccValue("SM", "Manufacture"))
            {
                dict.Add("Manufacture", "1");
            }
            // 劳务费用 不参与形成销售出库、销售发票
            whereSql = whereSql + " and SaleOrderDetailDTO.Inventory.IsLaborCost=0";
            string idMarketingOrgan = null;
            if (string.IsNullOrWhiteSpace(idMarketingOrgan))
            {
                // idMarketingOrgan starts as null, so the current marketing organ's ID is fetched
                // and quoted into the filter, which limits results to orders of that organ.
                idMarketingOrgan = SCMSystem.GetCurrentMarketingOrgan().ID.ToString();
            }
            whereSql = whereSql + " and SaleOrder.IdMarketingOrgan='" + idMarketingOrgan + "' ";
            //注意主表名字包含SaleOrderDTO_Customer和SaleOrderDTO_SettleCustomer GetHCommis要求客户编码字段名字和结算客户
            //销售订单只根据生成销售出库单来同要求sundry和tankageQuantity没有加
            string mainSelectStr = @"SaleOrderDTO.Customer.Code AS Customer_Code,SaleOrderDTO.Customer.Name AS Customer_Name,SaleOrderDTO.Code AS Code,
                                    SaleOrderDTO.VoucherDate AS VoucherDate,SaleOrderDTO.Customer.PartnerAbbName AS Customer_PartnerAbbName,
                                    SaleOrderDTO.SettleCustomer.Code AS SettleCustomer_Code,SaleOrderDTO.SettleCustomer.Name AS SettleCustomer_Name,
                                    SaleOrderDTO.SettleCustomer.PartnerAbbName AS SettleCustomer_PartnerAbbName,SaleOrderDTO.Member.Code AS Member_Code,
                                    SaleOrderDTO.Member.CardCode AS Member_CardCode,SaleOrderDTO.Member.Name AS Member_Name,SaleOrderDTO.Department.Name AS Department_Name,
                                    SaleOrderDTO.Clerk.Name AS Clerk_Name,SaleOrderDTO.Currency.Name AS Currency_Name,SaleOrderDTO.DeliveryDate AS DeliveryDate,
                                    SaleOrderDTO.Warehouse.Name AS Warehouse_Name,SaleOrderDTO.Address AS Address,SaleOrderDTO.ContractCode AS ContractCode,
                                    SaleOrderDTO.ReciveType.Name AS ReciveType_Name,SaleOrderDTO.OrigEarnestMoney AS OrigEarnestMoney,SaleOrderDTO.Memo AS Memo,
                                    SaleOrderDTO.Maker AS Maker,SaleOrderDTO.ID AS ID,SaleOrderDTO.Ts AS Ts";
            // CurrentSaleOutQuantity is the ordered quantity less the executed quantity, never
            // below 0, with a missing executed quantity taken as 0. So 10 ordered and 4 executed
            // gives 6, 10 and 12 gives 0, and 10 and null gives 10. CurrentSaleOutQuantity2 does
            // the same for the second unit.
            string detailSelectStr = @"SaleOrderDetailDTO.InventoryBarCode AS InventoryBarCode,SaleOrderDetailDTO.SaleOrder.Customer.Code AS SaleOrder_Customer_Code,
                                    SaleOrderDetailDTO.SaleOrder.Customer.Name AS SaleOrder_Customer_Name,SaleOrderDetailDTO.SaleOrder.Code AS SaleOrder_Code,
                                    SaleOrderDetailDTO.SaleOrder.SettleCustomer.Code AS SaleOrder_SettleCustomer_Code,SaleOrderDetailDTO.Warehouse.Name AS Warehouse_Name,
                                    SaleOrderDetailDTO.SaleOrder.SettleCustomer.Name AS SaleOrder_SettleCustomer_Name,SaleOrderDetailDTO.Project.Name AS Project_Name,
                                    SaleOrderDetailDTO.PartnerInventoryCode AS PartnerInventoryCode,SaleOrderDetailDTO.PartnerInventoryName AS PartnerInventoryName,
                                    SaleOrderDetailDTO.Inventory.Name AS Inventory_Name,SaleOrderDetailDTO.Inventory.Code AS Inventory_Code,
                                    SaleOrderDetailDTO.Inventory.Specification AS Inventory_Specification,
                                    SaleOrderDetailDTO.Inventory.InventoryClass.Name AS Inventory_InventoryClass_Name,SaleOrderDetailDTO.Unit.Name AS Unit_Name,
                                    SaleOrderDetailDTO.Quantity AS Quantity,SaleOrderDetailDTO.Unit2.Name AS Unit2_Name,SaleOrderDetailDTO.Quantity2 AS Quantity2,SaleOrderDetailDTO.OrigPrice AS OrigPrice,SaleOrderDetailDTO.DiscountRate AS DiscountRate,
                                    SaleOrderDetailDTO.OrigDiscountPrice AS OrigDiscountPrice,SaleOrderDetailDTO.TaxRate AS TaxRate,SaleOrderDetailDTO.OrigTaxPrice AS OrigTaxPrice,
                                    SaleOrderDetailDTO.OrigDiscountAmount AS OrigDiscountAmount,SaleOrderDetailDTO.OrigTax AS OrigTax,SaleOrderDetailDTO.OrigTaxAmount AS OrigTaxAmount,
                                    SaleOrderDetailDTO.OrigDiscount AS OrigDiscount,isnull(SaleOutQuantity,0) AS SaleOutQuantity,
                                    case when (Quantity - isnull(ExecutedQuantity,0))<0 then 0 else Quantity - isnull(ExecutedQuantity,0) end AS CurrentSaleOutQuantity,
                                    SaleOrderDetailDTO.SaleOutQuantity2 AS SaleOutQuantity2,
                                    case when (Quantity2 - isnull(ExecutedQuantity2,0))<0 then 0 else Quantity2 - isnull(ExecutedQuantity2,0) end AS CurrentSaleOutQuantity2,
                                    SaleOrderDetailDTO.DeliveryDate AS DeliveryDate,SaleOrderDetailDTO.IsPresent AS IsPresent,SaleOrderDetailDTO.ID AS ID,
                                    SaleOrderDetailDTO.IdSaleOrderDTO AS IdSaleOrderDTO";
            // The first returned table is taken as the header and the second as the lines; the two
            // empty strings fill the last two FindForSelection arguments.
            UFTable[] tbs = bp.FindForSelection(voucherType, busiType, mainSelectStr, detailSelectStr, whereSql, dict, string.Empty, string.Empty);
            // Keys are the database table names, SA_SaleOrder for headers and SA_SaleOrder_b for
            // lines, and callers pick each table by these keys.
            result.Add("SA_SaleOrder", tbs[0]);
            result.Add("SA_SaleOrder_b", tbs[1]);
            return result;
        }
    }
}
