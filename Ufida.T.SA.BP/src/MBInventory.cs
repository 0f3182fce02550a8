/*
 * Serves inventory data to a mobile client: the visible user-defined field values, enabled
 * warehouses, per-unit price fields, and batch price calculation for sales lines.
 * GetInventoryPrice is the main path. It resolves the currency, department, voucher date and
 * customer, and loads each distinct inventory once. It then gets promotion results in one batch or
 * one bulk call and lets DistributeAmount, with GetPromotionGroupList, write group IDs and
 * discount shares back onto the input lines. Next it fills a scratch delivery, quotation or order
 * DTO so the reference prices can be read back. Finally it converts quantities between units and
 * builds one result per input line. GetInventoryPromotionPrice splits cash-back discounts for
 * lines that already carry group IDs, then calls the common price service once per line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.SCM.Base;
using System.Collections;
using Ufida.T.AA.DTO;
using Ufida.T.SA.DTO;
using Ufida.T.AA.Interface.PriceStrategy;
using Ufida.T.EAP.Domains;
using Ufida.T.AA.DTO.PriceStrategy;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.SCM.DTO;
using Ufida.T.EAP.Privilege.Interface;
using System.Data;
using Ufida.T.SA.Interface.MB;
using Ufida.T.SA.BP.MB.Processor;
using Ufida.T.BAP.Base;
using Ufida.T.PR.DTO;
using Ufida.T.SA.DTO.Bill.Search;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Dal;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 手机端商品
    /// </summary>
    public class MBInventory
    {
        #region 商品辅营属性

        /// <summary>
        /// 获取商品辅营属性
        /// </summary>
        public IList<Dictionary<string, string>> GetInventoryUserDefineItems(InventoryDTO dto)
        {
            // Each entry holds two keys, "Value" and "Title", for one user-defined field that is
            // visible and has a non-empty value on the given inventory DTO.
            IList<Dictionary<string, string>> lstResult = new List<Dictionary<string, string>>();

            IUserDefineService userDefineSvc = ServiceFactory.getService<IUserDefineService>() as IUserDefineService;
            IList<UserDefineItemInfo> lst = new List<UserDefineItemInfo>();

            // The field definitions come from the voucher registered as "Inventory". Its DtoName
            // tells GetUserDefineItems which DTO's user-defined items to return.
            VoucherInfo voucherInfo = ((ServiceFactory.getService<IVoucherService>() as IVoucherService).getVoucherInfo("Inventory"));

            lst = userDefineSvc.GetUserDefineItems(voucherInfo, voucherInfo.DtoName);
            foreach (UserDefineItemInfo userDefine in lst)
            {
                // Hidden fields are left out even when the DTO holds a value for them.
                if (!userDefine.Visible)
                {
                    continue;
                }
                // A field whose value is null, or whose text form is empty, is skipped, so the
                // list never carries blank entries.
                if (dto.GetDynamicFieldValue(userDefine.FieldName) == null || String.IsNullOrEmpty(dto.GetDynamicFieldValue(userDefine.FieldName).ToString()))
                {
                    continue;
                }

                Dictionary<string, string> dic = new Dictionary<string, string>();
                if (userDefine.IsDecimal)
                {
                    // Decimal fields are parsed from their text form with Convert.ToDecimal, which
                    // throws FormatException on non-numeric text. They are then passed through
                    // SCMFormat.FormatDecimal with the field's own Precision.
                    dic.Add("Value", SCMFormat.FormatDecimal(Convert.ToDecimal(dto.GetDynamicFieldValue(userDefine.FieldName).ToString()), userDefine.Precision).ToString());
                }
                else
            
                {
                    // Non-decimal fields keep the text exactly as the DTO's value renders it.
                    dic.Add("Value", dto.GetDynamicFieldValue(userDefine.FieldName).ToString());
                }

                // The order of the result follows the order of the definitions returned by
                // GetUserDefineItems.
                dic.Add("Title", userDefine.Title);
                lstResult.Add(dic);

            }

            return lstResult;

        }

        /// <summary>
        /// 获取仓库列表
        /// </summary>
        /// <returns></returns>
        public List<Dictionary<string, string>> GetWareHourse()
        {
            // The filter returns only warehouses whose disabled flag is 0. The returned list is
            // non-generic, so each element is cast to WarehouseDTO in the foreach.
            IList lstWareHourse = (ServiceFactory.getService<IWarehouseService>() as IWarehouseService).FindList("ID,Code,Name", "1=1 and disabled=0 ");
            List<Dictionary<string, string>> lstResult = new List<Dictionary<string, string>>();
            foreach (WarehouseDTO dto in lstWareHourse)
            {
                // Each entry carries the warehouse Name and its ID as text.
                Dictionary<string, string> dic = new Dictionary<string, string>();
                dic.Add("Name", dto.Name);
                dic.Add("ID", dto.ID.ToString());
                lstResult.Add(dic);
            }
            return lstResult;
        }

        /// <summary>
        /// 获取商品价格
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="idunit"></param>
        /// <returns></returns>
        public Dictionary<string, string> GetInventoryPrices(InventoryDTO dto, String idunit)
        {
            // The result always has the four keys when the inventory has no price rows. Otherwise
            // it gets them only from the row whose Idunit text equals idunit. With no matching row
            // the dictionary comes back empty. With two matching rows, the second Add of the same
            // key throws ArgumentException.
            var returnFilter = new Dictionary<string, string>();
            if (dto.InventoryPriceDTOs == null || dto.InventoryPriceDTOs.Count == 0)
            {
                returnFilter.Add("RetailPriceNew", "");
                returnFilter.Add("InvLSPrice", "");
                returnFilter.Add("LatestCost", "");
                returnFilter.Add("LatestSalePrice", "");
            }
            else
            {
                foreach (InventoryPriceDTO priceDto in dto.InventoryPriceDTOs)
                {
                    // The match is an exact, case-sensitive string comparison against
                    // Idunit.ToString(), so idunit must use the same text form.
                    if (idunit == priceDto.Idunit.ToString())
                    {
                        // Missing prices are returned as empty strings rather than absent keys, so
                        // the caller can read every key without checking for it.
                        if (priceDto.RetailPriceNew != null)
                        {
                            returnFilter.Add("RetailPriceNew", priceDto.RetailPriceNew.ToString());
                        }
                        else
                        {
                            returnFilter.Add("RetailPriceNew", "");
                        }
                        // InvLSPrice is already text. The null-coalescing operator turns a missing
                        // value into an empty string.
                        returnFilter.Add("InvLSPrice", priceDto.InvLSPrice ?? "");
                        // LatestCost comes from the inventory DTO, not from the price row, so it
                        // is the same for every unit.
                        if (dto.LatestCost != null)
                        {
                            returnFilter.Add("LatestCost", dto.LatestCost.ToString());//单位成本
                        }
                        else
                        {
                            returnFilter.Add("LatestCost", "");
                        }
                        //最近售价
                        NewDTOPersister persister = new NewDTOPersister();
                        // The latest sale price is looked up per unit and inventory among
                        // InventoryPriceTraceDTO records. Only the first record returned is read.
                        OqlCommand command = new OqlCommand();
                        command.SelectOql = "ID,LatestSalePrice";
                        command.WhereOql = " idunit = " + priceDto.Idunit + " and idinventory=" + dto.ID;
                        IList countList = persister.Search(new InventoryPriceTraceDTO(), command);
                        // When no trace record exists, LatestSalePrice is still added as an empty
                        // string, so the key set stays the same.
                        if (countList.Count > 0)
                        {
                            InventoryPriceTraceDTO priceTraceDTO = countList[0] as InventoryPriceTraceDTO;
                            if (priceTraceDTO.LatestSalePrice != null)
                            {
                                returnFilter.Add("LatestSalePrice", priceTraceDTO.LatestSalePrice.ToString());
                            }
                            else
                            {
                                returnFilter.Add("LatestSalePrice", "");
                            }

                        }
                        else
                        {
                            returnFilter.Add("LatestSalePrice", "");
                        }
                    }
                }
            }
            return returnFilter;
        }

        /// <summary>
        /// 获取单据
        /// </summary>
        /// <param name="ID"></param>
        /// <returns></returns>
        private DateTime GetVoucherDateByID(string ID, string VoucherCode)
        {
            // DateTime.MinValue is the "no date" result, both for an empty ID and for a voucher
            // with no row in the table.
            if (string.IsNullOrEmpty(ID))
            {
                return DateTime.MinValue;
            }
            UFTable dt = new UFTable();
            DateTime voucherDate = DateTime.MinValue;
            var db = DBSessionFactory.getUserCtrlTranSession();
            string sql = string.Empty;
            // Single quotes in the ID are doubled so the value stays inside the quoted literal of
            // the SQL text.
            string safeID = ID.Replace("'", "''");
            // "SA04" reads the delivery table. Any other code, including null, reads the sale
            // order table.
            if (VoucherCode == "SA04")
            {
                sql = "select voucherdate from SA_SaleDelivery where id = '" + safeID + "'";
            }
            else
            {
                sql = "select voucherdate from SA_SaleOrder where id = '" + safeID + "'";
            }
            dt = db.findTable(sql);
            if (dt.DataTable != null && dt.DataTable.Rows.Count > 0)
            {
                // Only the date part of the stored voucher date is kept, so later price lookups
                // compare whole days.
                voucherDate = Convert.ToDateTime(dt.DataTable.Rows[0]["voucherdate"]).Date;
            }
            return voucherDate;
        }

        /// <summary>
        /// 获取报价单明细
        /// </summary>
        /// <param name="inventoryID"></param>
        /// <param name="dto"></param>
        /// <returns></returns>
        private SaleQuotationDetailDTO GetSaleQuotationDetailByInventoryId(string inventoryID, SaleQuotationDTO dto)
        {
            // Returns the first detail whose Idinventory text equals inventoryID, or null when
            // none matches. If one inventory appears on several lines, every caller gets that
            // first line's detail.
            foreach (SaleQuotationDetailDTO detail in dto.SaleQuotationDetails)
            {
                if (detail.Idinventory.ToString() == inventoryID)
                {
                    return detail;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取销售发货明细
        /// </summary>
        /// <param name="inventoryID"></param>
        /// <param name="dto"></param>
        /// <returns></returns>
        private SaleDeliveryDetailDTO GetSaleDeliveryDetailByInventoryId(string inventoryID, SaleDeliveryDTO dto)
        {
            // Same first-match rule as the quotation lookup: the first delivery detail for the
            // inventory is returned, or null when none matches.
            foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
            {
                if (detail.Idinventory.ToString() == inventoryID)
                {
                    return detail;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取订单明细
        /// </summary>
        /// <param name="inventoryID"></param>
        /// <param name="dto"></param>
        /// <returns></returns>
        private SaleOrderDetailDTO GetSaleOrderDetailByInventoryId(string inventoryID, SaleOrderDTO dto)
        {
            // Same first-match rule for sale order details; GetInventoryPrice uses this for every
            // business code other than SA04 and SA01.
            foreach (SaleOrderDetailDTO detail in dto.SaleOrderDetails)
            {
                if (detail.Idinventory.ToString() == inventoryID)
                {
                    return detail;
                }
            }
            return null;
        }

        /// <summary>
        /// 获取商品促销价
        /// </summary>
        /// <param name="pm"></param>
        /// <returns></returns>
        public GetInventoryPriceReturn GetInventoryPromotionPrice(GetInventoryPromotionPriceParam pm)
        {
            //声明返回值
            var returnValue = new GetInventoryPriceReturn();

            // The services are resolved once per call and shared by all the input lines below.
            IDepartmentService departSvc = ServiceFactory.getService<IDepartmentService>() as IDepartmentService;
            IPriceStrategyService priceSvc = ServiceFactory.getService<IPriceStrategyService>() as IPriceStrategyService;
            IPartnerService customerSvc = ServiceFactory.getService<IPartnerService>() as IPartnerService;
            IEnumService enumService = ServiceFactory.getService<IEnumService>() as IEnumService;

            IInventoryService invsvc = ServiceFactory.getService<IInventoryService>() as IInventoryService;
            IUnitService unitsvc = ServiceFactory.getService<IUnitService>() as IUnitService;

            DepartmentDTO department = null;
            // Without a department ID the department stays null and is passed to the price service
            // as null.
            if (!string.IsNullOrEmpty(pm.DepartmentID))
            {
                department = departSvc.FindById(pm.DepartmentID);
            }
            MarketingOrganDTO marketingOrgan = SCMSystem.GetCurrentMarketingOrgan();
            DateTime voucherDate;
            // The date is chosen in this order: the caller's date string, parsed with
            // DateTime.Parse and keeping any time part; then the login date when there is no
            // voucher ID; otherwise the stored voucher date.
            if (!string.IsNullOrEmpty(pm.VoucherDate))
            {
                voucherDate = DateTime.Parse(pm.VoucherDate);
            }
            else if (string.IsNullOrEmpty(pm.VoucherID))
            {
                voucherDate = TPContext.Current.User.LoginDate;
            }
            else
            {
                voucherDate = GetVoucherDateByID(pm.VoucherID, pm.BizCode);
            }
            PartnerDTO customer = null;
            if (!string.IsNullOrEmpty(pm.CustomerID))
            {
                customer = customerSvc.FindById(pm.CustomerID);
            }

            EnumItem invoiceType = null;
            // The invoice type is resolved only for SA04. For other codes it stays null in the
            // price calculation.
            if (!string.IsNullOrEmpty(pm.InvoiceTypeID) && pm.BizCode == "SA04")
            {
                invoiceType = enumService.getEnumItem(pm.InvoiceTypeID);
            }

            //用来保存已经处理过的义售单行索引
            List<Int32> lstFinished = new List<Int32>();
            //首先对义售的行根据GroupID分组，然后根据组的个数等于第二步中需要平摊的个数的话，那将组每一行*第二步获取的价格/组的个数
            for (int i = 0; i < pm.InventoryList.Count; i++)
            {
                // A line whose cash-back way is neither CashBack nor DoubledCashBack needs no
                // split. It is marked finished at once and keeps its own DiscountValue.
                if (pm.InventoryList[i].CashbackWayID != CashBackWay.CashBack.Id && pm.InventoryList[i].CashbackWayID != CashBackWay.DoubledCashBack.Id)
                {
                    lstFinished.Add(i);
                    continue;
                }

                // Members of a group handled at an earlier index were already added to
                // lstFinished, so their shares are not recomputed.
                if (lstFinished.Contains(i))
                {
                    continue;
                }
                string groupID = pm.InventoryList[i].PromotionSingleGroupID;
                // Group members are found by equal PromotionSingleGroupID. Null IDs also compare
                // equal, so lines without a group ID fall into one group together.
                if (pm.InventoryList.Count(a => a.PromotionSingleGroupID == groupID) > 1)
                {
                    //说明需要均摊
                    List<PricePromotionCashParamEntity> lstTemp = pm.InventoryList.FindAll(a => a.PromotionSingleGroupID == groupID);
                    // The amount to split is the first member's DiscountValue. The other members'
                    // DiscountValue texts are overwritten with their shares.
                    decimal totalAmount = Convert.ToDecimal(lstTemp[0].DiscountValue);
                    decimal fenpeiTotalValue = 0;
                    // A group whose quantities sum to zero makes the decimal division below throw
                    // DivideByZeroException.
                    decimal totalQuantity = lstTemp.Sum(a => a.Quantity);
                    int fenpeiIndex = 0;
                    foreach (PricePromotionCashParamEntity dto in lstTemp)
                    {
                        // The last member gets the remainder, so the shares add up exactly to the
                        // total despite rounding. Example: total 10 and quantities 1, 1, 1. If
                        // FormatAmount rounds to two places, the first two members get 3.33 each
                        // and the last gets 10 - 6.66 = 3.34.
                        if (fenpeiIndex == lstTemp.Count - 1)
                        {//最后一行
                            dto.DiscountValue = (totalAmount - fenpeiTotalValue).ToString();
                            lstFinished.Add(pm.InventoryList.IndexOf(dto));
                            break;
                        }
                        // The share is proportional to quantity. Example: quantities 2 and 3 with
                        // total 50 give the first member FormatAmount(2 / 5 * 50) = 20, leaving 30
                        // for the last.
                        dto.DiscountValue = SCMFormat.FormatAmount(dto.Quantity / totalQuantity * totalAmount).ToString();
                        fenpeiTotalValue += Convert.ToDecimal(dto.DiscountValue);
                        fenpeiIndex++;
                        lstFinished.Add(pm.InventoryList.IndexOf(dto));
                    }
                }
                else
                {
                    // A group with one member keeps its DiscountValue unchanged.
                    lstFinished.Add(i);
                }
            }

            //2.计算价格。
            //根据当前传过来义售的行信息，通过促销计算价格的方法计算出这些行的价格。如果义售对应的是现金义售，促销引擎因为进行义售分摊，所以还需要先进行分摊。
            //是否价格为税后价

            bool isPriceWithTax = SCMOption.IsPriceReportingWithTax();
            // There is one output entry per input line, in input order. Each line is priced on its
            // own after the split above.
            List<ReturnPriceEntity> lstRetun = new List<ReturnPriceEntity>();

            foreach (PricePromotionCashParamEntity detailDTO in pm.InventoryList)
            {
                ReturnPriceEntity newDTO = new ReturnPriceEntity();

                // The inventory and unit are fetched again for every line; nothing is cached
                // between lines.
                InventoryDTO inventoryDTO = invsvc.FindById(detailDTO.InventoryID);
                UnitDTO unitDTO = unitsvc.FindById(detailDTO.UnitID);
                // The tax rate takes the invoice type only for SA04, matching the rule used for
                // invoiceType above.
                decimal? taxRate = MBSaleOrderPriceHelper.GetTaxRate(inventoryDTO, customer, pm.BizCode == "SA04" ? pm.InvoiceTypeID : null);

                SaleSingleCashBackReturnDTO singleCashBackReturnDTO = new SaleSingleCashBackReturnDTO();
                //促销引擎只需要SingleID，只有这个字段是需要的
                singleCashBackReturnDTO.ID = detailDTO.PromotionSingleVoucherID;
                // amountDecimal starts at 0 and is filled through ref by
                // GetPromotionPriceForTaxFlag. When no price is found it stays 0, so Amount is "0"
                // while Price is "", because Convert.ToString of a null decimal? gives an empty
                // string.
                decimal? amountDecimal = 0;
                singleCashBackReturnDTO.CashBackWay = enumService.getEnumItem(detailDTO.CashbackWayID);
                singleCashBackReturnDTO.DiscountValue = Convert.ToDecimal(detailDTO.DiscountValue);
                singleCashBackReturnDTO.BasePrice = enumService.getEnumItem(detailDTO.BasePriceID);
                //调用通用取价获取价格
                IList<PriceTraceDTO> lstPriceTraceDTO = priceSvc.GetSalePriceCommon(department, customer, inventoryDTO, unitDTO, voucherDate, detailDTO.Quantity, detailDTO.WarehouseID, detailDTO.Batch, null, SCMSystem.GetCurrentMarketingOrgan().ID, singleCashBackReturnDTO);
                // An empty result leaves this line without a price, but it is still returned and
                // the later lines are still priced.
                PriceTraceDTO priceTraceDTODTO = null;
                // Only the first price trace returned is used, even when the service returns
                // several.
                if (lstPriceTraceDTO != null && lstPriceTraceDTO.Count > 0)
                {
                    priceTraceDTODTO = lstPriceTraceDTO[0];
                }
                decimal? priceDecimal = null;
                if (priceTraceDTODTO != null && priceTraceDTODTO.LastPrice != null)
                {
                    priceDecimal = CommonCalculateHelper.GetPromotionPriceForTaxFlag(newDTO, priceTraceDTODTO.LastPrice, singleCashBackReturnDTO, inventoryDTO, detailDTO.Quantity, isPriceWithTax, invoiceType, 1, taxRate ?? 0, customer, ref amountDecimal);
                    // OrigPrice is the strategy's LastPrice before the promotion is applied,
                    // formatted to price precision.
                    newDTO.OrigPrice = SCMFormat.FormatPrice(priceTraceDTODTO.LastPrice).ToString();
                }

                newDTO.PromotionKey = detailDTO.PromotionKey;
                newDTO.PromotionSingleVoucherID = detailDTO.PromotionSingleVoucherID;
                newDTO.Quantity = detailDTO.Quantity.ToString();
                newDTO.Price = Convert.ToString(priceDecimal);
                newDTO.Amount = Convert.ToString(amountDecimal);
                // Every line from this method is tagged with the SaleSingleUnit source, whatever
                // strategy produced the trace.
                newDTO.PriceStrategyTypeId = PriceLevelSource.SaleSingleUnit.ID;
                lstRetun.Add(newDTO);
            }
            returnValue.PriceList = lstRetun;
            return returnValue;
        }

        //直接从PriceParamEntity获取义售组
        private List<Ufida.T.SA.DTO.PriceParamEntity> GetPromotionGroupList(List<Ufida.T.SA.DTO.PriceParamEntity> InventoryList, SaleSingleCashBackReturnDTO SaleSingleDTO)
        {
            // Returns the input lines in the order of the promotion's QueryParameterList, matching
            // each DetailKey to the first line with that PromotionKey. A key with no matching line
            // adds a null entry to the list.
            IList<Ufida.T.PR.DTO.QueryPromotionDetailParameterDTO> lsSingletDetailtParam = SaleSingleDTO.QueryParameterList;
            List<PriceParamEntity> newInventoryList = new List<PriceParamEntity>();
            foreach (var qpdp in lsSingletDetailtParam)
            {
                newInventoryList.Add(InventoryList.Find(a => a.PromotionKey == qpdp.DetailKey));
            }
            return newInventoryList;
        }

        //已经start分摊了
        private void DistributeAmount(Dictionary<string, Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO> dicCash, GetInventoryPriceParam pm)
        {
            // Writes group IDs and discount values directly onto pm.InventoryList entries.
            // GetInventoryPrice later reads DiscountValue and PromotionSingleGroupID from those
            // same objects. Lines whose PromotionKey is not in dicCash are left unchanged.
            List<Int32> lstFinished = new List<Int32>();
            for (int i = 0; i < pm.InventoryList.Count; i++)
            {
                Ufida.T.SA.DTO.PriceParamEntity detailTemp = pm.InventoryList[i];
                // Dictionary.ContainsKey throws ArgumentNullException, so a line with a null
                // PromotionKey stops the whole call here.
                if (!dicCash.ContainsKey(detailTemp.PromotionKey))
                {
                    lstFinished.Add(i);
                    continue;
                }
                Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO saleSingleDTO = dicCash[detailTemp.PromotionKey];
                //开始分摊
                //首先对义售的行根据GroupID分组，然后根据组的个数等于第二步中需要平摊的个数的话，那将组每一行*第二步获取的价格/组的个数
                if (lstFinished.Contains(i))
                {
                    continue;
                }
                // More than one query parameter means the promotion covers several input lines,
                // and they are handled together as one group.
                if (saleSingleDTO.QueryParameterList.Count > 1)
                {
                    List<Ufida.T.SA.DTO.PriceParamEntity> lstNewInventory = GetPromotionGroupList(pm.InventoryList, saleSingleDTO);
                    // A missing DiscountValue counts as 0 for the split.
                    decimal totalAmount = saleSingleDTO.DiscountValue ?? 0;
                    decimal fenpeiTotalValue = 0;
                    decimal totalQuantity = lstNewInventory.Sum(a => a.Quantity);
                    int fenpeiIndex = 0;
                    // A fresh GUID per group lets the client pair the returned lines of the same
                    // promotion through PromotionSingleGroupID.
                    Guid guidTemp = Guid.NewGuid();
                    string strGuidTmp = guidTemp.ToString();
                    // For cash-back ways other than CashBack and DoubledCashBack, every member
                    // gets the full DiscountValue rather than a share.
                    if (saleSingleDTO.CashBackWay.Id != CashBackWay.CashBack.Id && saleSingleDTO.CashBackWay.Id != CashBackWay.DoubledCashBack.Id)
                    {
                        foreach (Ufida.T.SA.DTO.PriceParamEntity dto in lstNewInventory)
                        {
                            dto.PromotionSingleGroupID = strGuidTmp;
                            dto.DiscountValue = saleSingleDTO.DiscountValue;
                            // Each member's index is recorded so the outer loop does not treat it
                            // again as the start of a new group.
                            lstFinished.Add(pm.InventoryList.IndexOf(dto));
                        }
                    }
                    else
                    {
                        foreach (Ufida.T.SA.DTO.PriceParamEntity dto in lstNewInventory)
                        {
                            dto.PromotionSingleGroupID = strGuidTmp;
                            // The last member takes the remainder so the shares sum exactly to the
                            // promotion's discount. Example: 100 over quantities 1 and 2 gives
                            // FormatAmount(1 / 3 * 100) to the first member and the rest to the
                            // second.
                            if (fenpeiIndex == lstNewInventory.Count - 1)
                            {//最后一行
                                dto.DiscountValue=(totalAmount - fenpeiTotalValue);
                                lstFinished.Add(pm.InventoryList.IndexOf(dto));
                                break;
                            }
                            // The share is proportional to quantity within the group. A group
                            // whose quantities sum to zero makes this division throw.
                            dto.DiscountValue = SCMFormat.FormatAmount(dto.Quantity / totalQuantity * totalAmount);
                            fenpeiTotalValue += Convert.ToDecimal(dto.DiscountValue);
                            fenpeiIndex++;
                            lstFinished.Add(pm.InventoryList.IndexOf(dto));
                        }
                    }
                }
                else
                {
                    // A single-line promotion still gets its own group GUID, so every promoted
                    // line returns a group ID.
                    Guid guidTemp = Guid.NewGuid();
                    detailTemp.PromotionSingleGroupID = guidTemp.ToString();
                    //说明只有一个商品作为现金义售存在，直接赋值
                    detailTemp.DiscountValue = saleSingleDTO.DiscountValue;
                    lstFinished.Add(i);
                }
            }
        }

        /// <summary>
        /// 获取商品价格
        /// </summary>
        public GetInventoryPriceReturn GetInventoryPrice(GetInventoryPriceParam pm)
        {
            // The logger records the elapsed time of the whole call at the end as a warning.
            ILog sprilog = LogManager.GetLogger("手机端批量取价效率测试");

            TimeSpan ts10 = DateTime.Now.TimeOfDay;
            //声明返回值
            var returnValue = new GetInventoryPriceReturn();
            List<ReturnPriceEntity> lstRetun = new List<ReturnPriceEntity>();
            returnValue.PriceList = lstRetun;
            IPriceStrategyService priceSvc = ServiceFactory.getService<IPriceStrategyService>() as IPriceStrategyService;
            var userDTO = (ServiceFactory.getService<Ufida.T.EAP.Privilege.Interface.IUserService>() as Ufida.T.EAP.Privilege.Interface.IUserService).GetCurrentUser();

            ICurrencyService currencySvc = ServiceFactory.getService<ICurrencyService>() as ICurrencyService;
            CurrencyDTO currencyDTO = null;
            // Without a currency ID the native currency is used, which later forces an exchange
            // rate of 1.
            if (string.IsNullOrEmpty(pm.IdCurrency))
            {
                currencyDTO = SCMAA.GetNative();
            }
            else
            {
                currencyDTO = currencySvc.FindById(pm.IdCurrency);
            }

            UserInfo info = SCMSystem.GetUserInfo();
            object idDepartment = null;
            // The department is chosen in this order: the caller's ID; otherwise the department of
            // the person linked to the current user; otherwise none.
            if (!string.IsNullOrEmpty(pm.DepartmentID))
            {
                idDepartment = pm.DepartmentID;
            }
            else if (info.PersonId != null)
            {
                IPersonService personSvc = ServiceFactory.getService<IPersonService>() as IPersonService;
                PersonDTO person = personSvc.FindById(info.PersonId);
                if (person != null)
                {
                    idDepartment = person.Iddepartment;
                }
            }
            IDepartmentService departmentSvc = ServiceFactory.getService<IDepartmentService>() as IDepartmentService;
            IPartnerService customerSvc = ServiceFactory.getService<IPartnerService>() as IPartnerService;
            IInventoryService inventorySvc = ServiceFactory.getService<IInventoryService>() as IInventoryService;
            IUnitService unitSvc = ServiceFactory.getService<IUnitService>() as IUnitService;
            bool isPriceWithTax = SCMOption.IsPriceReportingWithTax();

            // The date starts as today with no time part. A stored voucher date replaces it only
            // when a voucher ID is given and there is no date string. A date string always wins
            // and also loses its time part.
            DateTime voucherDate = DateTime.Now.Date;
            if (pm.VoucherID != null && pm.VoucherID != string.Empty && string.IsNullOrEmpty(pm.VoucherDate))
            {
                voucherDate = GetVoucherDateByID(pm.VoucherID, pm.BizCode);
            }
            DepartmentDTO department = null;
            PartnerDTO customer = null;
            if (!string.IsNullOrEmpty(pm.VoucherDate))
            {
                voucherDate = DateTime.Parse(pm.VoucherDate).Date;
            }
            if (idDepartment != null && idDepartment.ToString() != string.Empty)
            {
                department = departmentSvc.FindById(idDepartment);
            }
            if (!string.IsNullOrEmpty(pm.CustomerID))
            {
                customer = customerSvc.FindById(pm.CustomerID);
            }

            // Each distinct inventory is loaded once with FindByIdWithoutRevise. The batch
            // parameters and the scratch voucher DTOs then read it from this dictionary.
            Dictionary<string, InventoryDTO> dicInventory = new Dictionary<string, InventoryDTO>();
            foreach (PriceParamEntity dto in pm.InventoryList)
            {
                string key = dto.InventoryID;
                if (!dicInventory.ContainsKey(key))
                {
                    InventoryDTO invDTO = inventorySvc.FindByIdWithoutRevise(dto.InventoryID);
                    dicInventory.Add(key, invDTO);
                }
            }

            /////////////////促销引擎只需要的参数
            QueryPromotionParameterDTO pm_promotion = new QueryPromotionParameterDTO();
            //根据业务日期进行促销
            pm_promotion.VoucherDate = voucherDate;
            // The promotion query carries only the customer, the date and one detail per line
            // keyed by PromotionKey. It is sent only when batch pricing is off.
            pm_promotion.Idcustomer = pm.CustomerID;
            IList<QueryPromotionDetailParameterDTO> lstPromoDetailTemp = new List<QueryPromotionDetailParameterDTO>();
            foreach (PriceParamEntity dto in pm.InventoryList)
            {
                QueryPromotionDetailParameterDTO PromoDetailTemp = new QueryPromotionDetailParameterDTO();
                PromoDetailTemp.IdInventory = dto.InventoryID;
                PromoDetailTemp.Idunit = dto.UnitID;
                PromoDetailTemp.Quantity = dto.Quantity;
                PromoDetailTemp.DetailKey = dto.PromotionKey;
                lstPromoDetailTemp.Add(PromoDetailTemp);
            }
            pm_promotion.Details = lstPromoDetailTemp;

            //取价
            IPriceStrategyService invSaleSvc = ServiceFactory.getService<IPriceStrategyService>() as IPriceStrategyService;
            Dictionary<string, SaleSingleCashBackReturnDTO> dic = new Dictionary<string, SaleSingleCashBackReturnDTO>();
            List<PriceStrateryParameterDTO> lstPriceParam = new List<PriceStrateryParameterDTO>();
            var dicPriceResultBatchAll = new Dictionary<string, PriceTraceDTO>();
            //取价是否采用集合的方式
            var isUseBatchGetPrice = SCMOption.GetBoolAccValue("AA", "IsUseBatchGetPrice");
            // An account option chooses between two paths. One is a single batch call that returns
            // a price trace per PromotionKey. The other is the bulk promotion query, which returns
            // only promotion results.
            if (isUseBatchGetPrice)
            {
                //取价是否采用集合的方式
                foreach (PriceParamEntity dto in pm.InventoryList)
                {
                    // In batch mode the warehouse and batch are always null, and customer fields
                    // are filled only when a customer was found.
                    PriceStrateryParameterDTO stragteryParameter = new PriceStrateryParameterDTO();
                    stragteryParameter.idInventory = dto.InventoryID;
                    stragteryParameter.idInventoryClass = dicInventory[dto.InventoryID].IdinventoryClass;
                    stragteryParameter.idUnit = dto.UnitID;
                    stragteryParameter.quantity = dto.Quantity;
                    if (customer != null)
                    {
                        stragteryParameter.idPartnerClass = customer.IdpartnerClass;
                        stragteryParameter.idCustomer = customer.ID;
                        stragteryParameter.CustomerPriceGradeTag = customer.PriceGrade != null ? customer.PriceGrade.Tag : null;
                    }
                    stragteryParameter.CorpBrand = dicInventory[dto.InventoryID].ProductInfo?.Id;
                    stragteryParameter.guidKey = dto.PromotionKey;
                    stragteryParameter.idMarketingOrgan = userDTO.IdMarketingOrgan;
                    stragteryParameter.idDepartment = idDepartment;
                    stragteryParameter.idWarehouse = null;
                    stragteryParameter.idbatch = null;
                    stragteryParameter.Voucherdate = voucherDate;
                    lstPriceParam.Add(stragteryParameter);
                }
                var dicPriceResultBatch = priceSvc?.GetSalePriceCommonBatchNew(lstPriceParam);
                // Only results that carry a "promotionprice" value go into dic, under the same
                // PromotionKey. Those entries drive DistributeAmount below.
                foreach (var resultKey in dicPriceResultBatch.Keys)
                {
                    SaleSingleCashBackReturnDTO returnPrice = new SaleSingleCashBackReturnDTO();
                    if (dicPriceResultBatch.ContainsKey(resultKey) && null != dicPriceResultBatch[resultKey])
                    {
                        returnPrice = (SaleSingleCashBackReturnDTO)dicPriceResultBatch[resultKey].GetFieldValue("promotionprice");
                        if (returnPrice != null)
                        {
                            dic.Add(resultKey, returnPrice);
                        }
                    }
                }
                // The full batch result is kept for the per-line lookup later. There the indexer
                // throws KeyNotFoundException if a line's PromotionKey is missing.
                dicPriceResultBatchAll = dicPriceResultBatch;
            }
            else
            {
                dic = invSaleSvc.GetPromotionPriceByBulk(pm_promotion);
            }

            // Discounts are spread over grouped lines only when at least one promotion result
            // exists. Otherwise DiscountValue stays as the caller sent it.
            if (dic != null && dic.Count > 0)
            {
                //取到义卖单价，对义售价格直接均摊也不合适，所以假设义售金额等于义售分摊建议取到的价格*数量。对义售的行根据GroupID分组，然后根据组的个数等于第二步中需要平摊的个数的话，那将组每一行*第二步获取的价格/组的个数
                DistributeAmount(dic, pm);
            }

            //取出如果直接调用服务端老的层次，需要DTO
            SaleDeliveryDTO soDeliveryDTO = new SaleDeliveryDTO();
            // Only the DTO matching the business code is filled. Its details, one per input line
            // in input order, are read back later for reference prices.
            SaleOrderDTO soOrderDTO = new SaleOrderDTO();
            SaleQuotationDTO soQuotationDTO = new SaleQuotationDTO();
            if (pm.BizCode == "SA04")
            {
                int iCountLine = 0;
                soDeliveryDTO.SetFieldValue("Department", department);
                soDeliveryDTO.SetFieldValue("Customer", customer);

                if (customer != null)
                {
                    soDeliveryDTO.Idcustomer = customer.ID;
                }
                //将当前组织放到DTO中
                soDeliveryDTO.SetFieldValue("IdmarketingOrgan", userDTO.IdMarketingOrgan);
                soDeliveryDTO.SetFieldValue("Currency", currencyDTO);
                // A native currency forces an exchange rate of 1; any other currency uses the
                // caller's rate.
                if (currencyDTO.IsNative)
                {
                    soDeliveryDTO.ExchangeRate = 1;
                }
                else
                {
                    soDeliveryDTO.ExchangeRate = pm.ExchangeRate;
                }
                foreach (PriceParamEntity dto in pm.InventoryList)
                {
                    InventoryDTO inventoryDTO = dicInventory[dto.InventoryID];
                    UnitDTO unitDTO = null;
                    soDeliveryDTO.SaleDeliveryDetails.Add(new Ufida.T.SA.DTO.SaleDeliveryDetailDTO());
                    soDeliveryDTO.SaleDeliveryDetails[iCountLine].SetFieldValue("IdmarketingOrgan", userDTO.IdMarketingOrgan);
                    soDeliveryDTO.SaleDeliveryDetails[iCountLine].SetFieldValue("Idinventory", dto.InventoryID);
                    soDeliveryDTO.SaleDeliveryDetails[iCountLine].SetFieldValue("Inventory", dicInventory[dto.InventoryID]);
                    // The detail's unit is the inventory unit whose ID matches the line's UnitID,
                    // ignoring case. The last match wins, and the unit is null when there is none.
                    foreach (InvUnitPriceDTO dtoInvUnitPrice in inventoryDTO.InvUnitPriceDTOs)
                    {
                        if (dtoInvUnitPrice.Idunit.ToString().Equals(dto.UnitID, StringComparison.CurrentCultureIgnoreCase))
                        {
                            unitDTO = dtoInvUnitPrice.Unit;
                        }
                    }
                    soDeliveryDTO.SaleDeliveryDetails[iCountLine].SetFieldValue("Idunit", dto.UnitID);
                    soDeliveryDTO.SaleDeliveryDetails[iCountLine].SetFieldValue("Unit", unitDTO);
                    soDeliveryDTO.SaleDeliveryDetails[iCountLine].SetFieldValue("Idwarehouse", dto.WarehouseID);
                    soDeliveryDTO.SaleDeliveryDetails[iCountLine].Batch = dto.Batch;
                    iCountLine++;
                }
                //打开发货参考价
                String strValue = SCMOption.GetAccValue("SA", "GetRefPriceForSaleDeliveryMobile");
                // For deliveries, reference prices are fetched only when the option is exactly
                // "1". The quotation and order branches also fetch them when their option is
                // empty.
                if (!string.IsNullOrEmpty(strValue) && strValue == "1")
                {
                    var mbSaleDelivery = new MBSaleDeliveryForSearch();
                    //获取参考价
                    mbSaleDelivery.SetRefPrice(soDeliveryDTO);
                }
            }
            else if (pm.BizCode == "SA01")
            {
                int iCountLine = 0;
                soQuotationDTO.SetFieldValue("IdmarketingOrgan", userDTO.IdMarketingOrgan);
                soQuotationDTO.SetFieldValue("Currency", currencyDTO);
                if (currencyDTO.IsNative)
                {
                    soQuotationDTO.ExchangeRate = 1;
                }
                else
                {
                    soQuotationDTO.ExchangeRate = pm.ExchangeRate;
                }
                soQuotationDTO.SetFieldValue("Department", department);
                soQuotationDTO.SetFieldValue("Customer", customer);
                foreach (PriceParamEntity dto in pm.InventoryList)
                {
                    InventoryDTO inventoryDTO = dicInventory[dto.InventoryID];
                    UnitDTO unitDTO = null;
                    soQuotationDTO.SaleQuotationDetails.Add(new Ufida.T.SA.DTO.SaleQuotationDetailDTO());
                    soQuotationDTO.SaleQuotationDetails[iCountLine].SetFieldValue("IdmarketingOrgan", userDTO.IdMarketingOrgan);
                    soQuotationDTO.SaleQuotationDetails[iCountLine].SetFieldValue("Idinventory", dto.InventoryID);
                    soQuotationDTO.SaleQuotationDetails[iCountLine].SetFieldValue("Inventory", dicInventory[dto.InventoryID]);
                    foreach (InvUnitPriceDTO dtoInvUnitPrice in inventoryDTO.InvUnitPriceDTOs)
                    {
                        if (dtoInvUnitPrice.Idunit.ToString().Equals(dto.UnitID, StringComparison.CurrentCultureIgnoreCase))
                        {
                            unitDTO = dtoInvUnitPrice.Unit;
                        }
                    }
                    if(customer!=null)
                    {
                        soQuotationDTO.Idcustomer = customer.ID;
                    }
                    soQuotationDTO.SaleQuotationDetails[iCountLine].SetFieldValue("Idunit", dto.UnitID);
                    soQuotationDTO.SaleQuotationDetails[iCountLine].SetFieldValue("Unit", unitDTO);
                    iCountLine++;
                }
                //临时处理，发现服务端强依赖订单DTO，根本取不到报价单的参考单价、
                String strValue = SCMOption.GetAccValue("SA", "GetRefPriceForSaleOrderMobile");
                // This check reads the order option for quotations, and an empty value counts as
                // switched on.
                if (string.IsNullOrEmpty(strValue) || strValue == "1")
                {
                    var mbQuatation = new MBSaleQuotationForSearch();
                    //获取参考价
                    mbQuatation.SetRefPrice(soQuotationDTO);
                }
            }
            else
            {
                int iCountLine = 0;
                soOrderDTO.SetFieldValue("IdmarketingOrgan", userDTO.IdMarketingOrgan);
                soOrderDTO.SetFieldValue("Currency", currencyDTO);
                if (currencyDTO.IsNative)
                {
                    soOrderDTO.ExchangeRate = 1;
                }
                else
                {
                    soOrderDTO.ExchangeRate = pm.ExchangeRate;
                }
                soOrderDTO.SetFieldValue("Department", department);
                soOrderDTO.SetFieldValue("Customer", customer);
                // Any business code other than SA04 and SA01 is priced through a sale order DTO.
                foreach (PriceParamEntity dto in pm.InventoryList)
                {
                    InventoryDTO inventoryDTO = dicInventory[dto.InventoryID];
                    UnitDTO unitDTO = null;
                    soOrderDTO.SaleOrderDetails.Add(new Ufida.T.SA.DTO.SaleOrderDetailDTO());
                    soOrderDTO.SaleOrderDetails[iCountLine].SetFieldValue("IdmarketingOrgan", userDTO.IdMarketingOrgan);
                    soOrderDTO.SaleOrderDetails[iCountLine].SetFieldValue("Idinventory", dto.InventoryID);
                    soOrderDTO.SaleOrderDetails[iCountLine].SetFieldValue("Inventory", dicInventory[dto.InventoryID]);
                    foreach (InvUnitPriceDTO dtoInvUnitPrice in inventoryDTO.InvUnitPriceDTOs)
                    {
                        if (dtoInvUnitPrice.Idunit.ToString().Equals(dto.UnitID, StringComparison.CurrentCultureIgnoreCase))
                        {
                            unitDTO = dtoInvUnitPrice.Unit;
                        }
                    }
                    if (customer != null)
                    {
                        soOrderDTO.Idcustomer = customer.ID;
                    }
                    soOrderDTO.SaleOrderDetails[iCountLine].SetFieldValue("Idunit", dto.UnitID);
                    soOrderDTO.SaleOrderDetails[iCountLine].SetFieldValue("Unit", unitDTO);
                    soOrderDTO.SaleOrderDetails[iCountLine].SetFieldValue("Idwarehouse", dto.WarehouseID);
                    iCountLine++;
                }
                //参考价start
                String strValue = SCMOption.GetAccValue("SA", "GetRefPriceForSaleOrderMobile");
                if (string.IsNullOrEmpty(strValue) || strValue == "1")
                {
                    var mbSaleOrder = new MBSaleOrderForSearch();
                    //获取参考价
                    mbSaleOrder.SetRefPrice(soOrderDTO);
                }
                //参考价end
            }
            // Second pass: one result per input line, in input order, using the discounts written
            // by DistributeAmount and the reference prices filled above.
            foreach (PriceParamEntity priceDTO in pm.InventoryList)
            {
                ReturnPriceEntity newDTO = new ReturnPriceEntity();
                newDTO.PromotionKey = priceDTO.PromotionKey;
                newDTO.PromotionSingleGroupID = priceDTO.PromotionSingleGroupID;
                newDTO.InventoryID = priceDTO.InventoryID;
                newDTO.UnitID = priceDTO.UnitID;

                decimal? quantity = priceDTO.Quantity;
                decimal? Amount = priceDTO.Amount;
                newDTO.Price = string.Empty;
                //是否改变了计量单位
                bool cd;
                // cd is true when a previous unit is given and differs from the current unit,
                // ignoring case. It later allows a price to be derived from the amount.
                cd = !string.IsNullOrEmpty(priceDTO.PreUnitID) && priceDTO.PreUnitID.ToLower() != priceDTO.UnitID.ToLower();
                // The inventory is fetched again here with FindById instead of reusing the
                // dictionary built above.
                Ufida.T.AA.DTO.InventoryDTO inventoryDTO = inventorySvc.FindById(priceDTO.InventoryID);
                //如果不存在价格促销价策略，则直接以录入为依据
                if (!string.IsNullOrEmpty(priceDTO.PreUnitID) && priceDTO.PreUnitID.ToLower() != priceDTO.UnitID.ToLower())
                {
                    //改变了多计量
                    if (priceDTO.QuantityExt != null)
                    {
                        // The current unit must exist among the inventory's units, because its
                        // RateOfExchange is the divisor below.
                        InvUnitPriceDTO invUnitPriceDTOTemp = null;
                        foreach (var dtoInvUnitPrice in inventoryDTO.InvUnitPriceDTOs)
                        {
                            if (dtoInvUnitPrice.Idunit.ToString().Equals(priceDTO.UnitID, StringComparison.CurrentCultureIgnoreCase))
                            {
                                invUnitPriceDTOTemp = dtoInvUnitPrice;
                            }
                        }
                        if (invUnitPriceDTOTemp == null)
                        {
                            throw new Exception("不存在的计量单位");
                        }
                        // The quantity is rebuilt from the QuantityExt entries, each converted
                        // into the current unit. Example: 2 of a unit with rate 12 plus 6 of a
                        // unit with rate 1, counted in the rate-12 unit, gives 2 * 12 / 12 + 6 * 1
                        // / 12 = 2.5. Entries whose unit is not on the inventory add nothing.
                        quantity = 0;
                        foreach (var quantityExtEntity in priceDTO.QuantityExt)
                        {
                            foreach (var invUnitPriceDTO in inventoryDTO.InvUnitPriceDTOs)
                            {
                                if (invUnitPriceDTO.Idunit.ToString().Equals(quantityExtEntity.UnitID, StringComparison.CurrentCultureIgnoreCase))
                                {
                                    quantity += SCMFormat.FormatQuantity(quantityExtEntity.Quantity * invUnitPriceDTO.RateOfExchange / invUnitPriceDTOTemp.RateOfExchange);

                                }
                            }
                        }
                    }
                    else
                    {
                        InvUnitPriceDTO invUnitPriceDTOTemp = null;
                        InvUnitPriceDTO invUnitPriceDTOMainUnit = null;
                        foreach (var dtoInvUnitPrice in inventoryDTO.InvUnitPriceDTOs)
                        {
                            if (dtoInvUnitPrice.Idunit.ToString().Equals(priceDTO.UnitID, StringComparison.CurrentCultureIgnoreCase))
                            {
                                invUnitPriceDTOTemp = dtoInvUnitPrice;
                                continue;
                            }
                            if (dtoInvUnitPrice.Idunit.ToString().Equals(priceDTO.PreUnitID, StringComparison.CurrentCultureIgnoreCase))
                            {
                                invUnitPriceDTOMainUnit = dtoInvUnitPrice;
                            }
                        }
                        // Without QuantityExt the single quantity is converted from the previous
                        // unit, so that unit must exist on the inventory.
                        if (invUnitPriceDTOMainUnit == null)
                        {
                            throw new Exception("不存在的计量单位");
                        }
                        // Example: 3 in a unit with rate 1, converted to a unit with rate 12,
                        // gives 3 * 1 / 12 = 0.25. A zero quantity or a missing rate leaves the
                        // quantity unchanged.
                        if (invUnitPriceDTOMainUnit.RateOfExchange != null && priceDTO.Quantity != decimal.Zero)
                        {
                            quantity = SCMFormat.FormatQuantity((priceDTO.Quantity * invUnitPriceDTOMainUnit.RateOfExchange) / invUnitPriceDTOTemp.RateOfExchange);
                        }
                    }
                }

                // The first price row for the current unit is kept only to return RetailPriceNew
                // at the end.
                InventoryPriceDTO invUnitPriceDTO1 = null;
                if (inventoryDTO.InventoryPriceDTOs != null)
                {
                    foreach (InventoryPriceDTO dtoInvUnitPrice in inventoryDTO.InventoryPriceDTOs)
                    {
                        if (dtoInvUnitPrice.Idunit.ToString().Equals(priceDTO.UnitID, StringComparison.CurrentCultureIgnoreCase))
                        {
                            invUnitPriceDTO1 = dtoInvUnitPrice;
                            break;
                        }
                    }
                }
                //计算价格
                SaleOptionBP binder = new SaleOptionBP();

                Ufida.T.AA.DTO.UnitDTO unitDTO = null;
                // The unit DTO is looked up only when a unit ID is given; otherwise the strategy
                // gets null.
                if (priceDTO.UnitID != null && priceDTO.UnitID != string.Empty)
                {
                    unitDTO = unitSvc.FindById(priceDTO.UnitID);
                }
                object PriceResult = null;

                PriceTraceDTO priceTraceDTODTO = null;

                // Batch mode reuses the trace fetched earlier. Otherwise the promotion results and
                // this line's key travel to GetPriceStrategy as dynamic fields on the inventory
                // DTO.
                if (isUseBatchGetPrice)
                {
                    priceTraceDTODTO = dicPriceResultBatchAll[priceDTO.PromotionKey];
                }
                else
                {
                    inventoryDTO.SetFieldValue("PromotionPriceDicsUsedForMB", dic);
                    inventoryDTO.SetFieldValue("DetailKey", priceDTO.PromotionKey);
                    //取价传入字段标记当前取的是调拨单价
                    inventoryDTO.SetFieldValue("IsTransferPrice", pm.IsTransferPrice);

                    priceTraceDTODTO = binder.GetPriceStrategy(department, customer, inventoryDTO, unitDTO, voucherDate, quantity, SCMSystem.GetCurrentMarketingOrgan().ID, PriceResult);
                }
                decimal priceResult = 0;
                // A price is computed only when a trace exists and the quantity is non-zero.
                // Otherwise Price stays "" and Amount keeps the caller's value.
                if (priceTraceDTODTO != null && quantity != 0)
                {
                    decimal discountValue = priceDTO.DiscountValue.GetValueOrDefault();
                    decimal? Price = MBSaleOrderPriceHelper.GetPrice(priceTraceDTODTO, inventoryDTO, (decimal)quantity, isPriceWithTax, BusinessContext.Current.AccountInfo.PricePrecision, pm.InvoiceTypeID, customer, discountValue, out priceResult);

                    if (Price != null)
                    {
                        Price = SCMFormat.FormatPrice(Price);
                        newDTO.Price = Price.ToString();
                        // Amount is recomputed from the formatted price and the converted
                        // quantity. Example: price 12.5 and quantity 4 give FormatAmount(50).
                        Amount = SCMFormat.FormatAmount(Price * quantity);
                    }
                }

                // After a unit change with no computed price, the price is derived from the
                // caller's amount divided by the converted quantity. Example: amount 120 and
                // quantity 10 give 12.
                if (cd && string.IsNullOrEmpty(newDTO.Price) && priceTraceDTODTO != null)
                {
                    //计算单价时从下往上的顺序 （1）金额（2）价格策略单价 
                    if (priceDTO.Amount != null)
                    {
                        if (quantity != decimal.Zero)
                        {
                            decimal? price = SCMFormat.FormatPrice(priceDTO.Amount / quantity);
                            newDTO.Price = price.ToString();
                            newDTO.UnitPrice = SCMFormat.FormatPrice(priceTraceDTODTO.UnitPrice).ToString();

                        }
                    }
                }

                // The returned quantity is the converted one, so the client sees it in the current
                // unit.
                newDTO.Quantity = quantity.ToString();
                newDTO.Amount = Amount.ToString();

                // With a promotion trace, Amount is replaced by priceResult from GetPrice. That is
                // 0 when GetPrice was not called because the quantity was zero.
                if (priceTraceDTODTO != null && priceTraceDTODTO.GetFieldValue("promotionprice") != null)
                {
                    Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO singleDTO = new Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO();
                    singleDTO = (Ufida.T.PR.DTO.SaleSingleCashBackReturnDTO)priceTraceDTODTO.GetFieldValue("promotionprice");
                    newDTO.PriceStrategyTypeId = priceTraceDTODTO.PriceSource;
                    newDTO.PromotionSingleVoucherID = singleDTO.ID.ToString();
                    newDTO.Amount = priceResult.ToString();
                }
                else if (priceTraceDTODTO != null)
                {
                    newDTO.PriceStrategyTypeId = priceTraceDTODTO.PriceSource;
                    newDTO.PromotionSingleVoucherID = string.Empty;
                }
                else
                {
                    newDTO.PriceStrategyTypeId = null;
                    newDTO.PromotionSingleVoucherID = string.Empty;
                }
                if (priceTraceDTODTO != null)
                {
                    var strpriceStragegyName = priceSvc.getPriceStragegyName(priceTraceDTODTO.PriceSource);
                    newDTO.PriceStrategyTypeName = strpriceStragegyName;
                    // These sources price by coefficient. For them the price is recomputed from
                    // the price text already set, and that result replaces it.
                    Boolean flag = priceTraceDTODTO.PriceSource == PriceLevelSource.MeasinventFactory.Id ||
                        priceTraceDTODTO.PriceSource==PriceLevelSource.MeasInventoryAndCustomerGrade.Id ||
                        priceTraceDTODTO.PriceSource==PriceLevelSource.MeasInventoryAndCustomer.Id ||
                        priceTraceDTODTO.PriceSource==PriceLevelSource.MeasInventoryAndCustomerClass.Id ||
                        priceTraceDTODTO.PriceSource == PriceLevelSource.MeasInventoryCodeAndCustomerGrade.Id ||   //按定价系数方式取普
                        priceTraceDTODTO.PriceSource == PriceLevelSource.MeasInvClsAndCustomerGrade.Id;    //按商品分类定价系数取普

                        if (flag == true)//根据计价系数方式取普
                    {
                        newDTO.Price = MBSaleOrderPriceHelper.GetPriceFmWithCoeffient2021(priceTraceDTODTO, inventoryDTO, quantity, isPriceWithTax, BusinessContext.Current.AccountInfo.PricePrecision, pm.InvoiceTypeID, customer, SCMFormat.FormatPrice(newDTO.Price), out priceResult).ToString();
                    }
                    new SetPriceForPorcessor().Execute(priceTraceDTODTO, newDTO, pm.InvoiceTypeID);    //回填价格相关
                }
                else
                {
                    // Without any trace the caller's own amount is sent back unchanged, even when
                    // a unit change recomputed the quantity.
                    newDTO.Amount = priceDTO.Amount.ToString();
                    newDTO.ChangeValue = "OrigTaxAmount";
                }
                // A tax rate sent by the caller is kept as is. Otherwise it is computed, taking
                // the invoice type only for SA04.
                if (string.IsNullOrEmpty(priceDTO.TaxRate))
                {
                    newDTO.TaxRate = MBSaleOrderPriceHelper.GetTaxRate(inventoryDTO, customer, pm.BizCode == "SA04" ? pm.InvoiceTypeID : null).ToString();
                }
                else
                {
                    newDTO.TaxRate = priceDTO.TaxRate;
                }
                // Reference prices come from the scratch DTO's first detail for this inventory.
                // LatestPOrigTaxPrice is always returned; the other three fields are returned only
                // when the user has the matching field right.
                if (pm.BizCode == "SA04")
                {
                    SaleDeliveryDetailDTO salleDeliveryDetailDTO = GetSaleDeliveryDetailByInventoryId(priceDTO.InventoryID, soDeliveryDTO);
                    newDTO.LatestPOrigTaxPrice = SCMFormat.FormatPrice(salleDeliveryDetailDTO.LatestPOrigTaxPrice).ToString();
                    // The field-rights service is resolved again for every line.
                    IHoldFieldAuthService holdField = ServiceFactory.getService<IHoldFieldAuthService>() as IHoldFieldAuthService;
                    if (holdField.IsHasFieldAuth(userDTO.ID.ToString(), "SA04", "LatestSalePrice"))
                    {
                        newDTO.LatestSaleOrigTaxPrice = SCMFormat.FormatPrice(salleDeliveryDetailDTO.LatestSaleOrigTaxPrice).ToString();
                    }
                    if (holdField.IsHasFieldAuth(userDTO.ID.ToString(), "SA04", "SalePrice"))
                    {
                        newDTO.LowestSalePrice = SCMFormat.FormatPrice(salleDeliveryDetailDTO.LowestSalePrice).ToString();
                    }
                    if (holdField.IsHasFieldAuth(userDTO.ID.ToString(), "SA04", "Cost"))
                    {
                        newDTO.LatestCost = SCMFormat.FormatPrice(salleDeliveryDetailDTO.LatestCost).ToString();
                    }                    
                }
                else if (pm.BizCode == "SA01")
                {
                    SaleQuotationDetailDTO saleQuotationDetailDTO = GetSaleQuotationDetailByInventoryId(priceDTO.InventoryID, soQuotationDTO);
                    newDTO.LatestPOrigTaxPrice = SCMFormat.FormatPrice(saleQuotationDetailDTO.LatestPOrigTaxPrice).ToString();
                    IHoldFieldAuthService holdField = ServiceFactory.getService<IHoldFieldAuthService>() as IHoldFieldAuthService;
                    if (holdField.IsHasFieldAuth(userDTO.ID.ToString(), "SA01", "LatestSalePrice"))
                    {
                        newDTO.LatestSaleOrigTaxPrice = SCMFormat.FormatPrice(saleQuotationDetailDTO.LatestSaleOrigTaxPrice).ToString();
                    }
                    if (holdField.IsHasFieldAuth(userDTO.ID.ToString(), "SA01", "SalePrice"))
                    {
                        newDTO.LowestSalePrice = SCMFormat.FormatPrice(saleQuotationDetailDTO.LowestSalePrice).ToString();
                    }
                    if (holdField.IsHasFieldAuth(userDTO.ID.ToString(), "SA01", "Cost"))
                    {
                        newDTO.LatestCost = SCMFormat.FormatPrice(saleQuotationDetailDTO.LatestCost).ToString();
                    }

                }
                else
                {
                    SaleOrderDetailDTO saleOrderDetailDTO = GetSaleOrderDetailByInventoryId(priceDTO.InventoryID, soOrderDTO);
                    newDTO.LatestPOrigTaxPrice = SCMFormat.FormatPrice(saleOrderDetailDTO.LatestPOrigTaxPrice).ToString();
                    IHoldFieldAuthService holdField = ServiceFactory.getService<IHoldFieldAuthService>() as IHoldFieldAuthService;
                    // Every business code other than SA04 and SA01 checks field rights under
                    // "SA03".
                    if (holdField.IsHasFieldAuth(userDTO.ID.ToString(), "SA03", "LatestSalePrice"))
                    {
                        newDTO.LatestSaleOrigTaxPrice = SCMFormat.FormatPrice(saleOrderDetailDTO.LatestSaleOrigTaxPrice).ToString();
                    }
                    if (holdField.IsHasFieldAuth(userDTO.ID.ToString(), "SA03", "SalePrice"))
                    {
                        newDTO.LowestSalePrice = SCMFormat.FormatPrice(saleOrderDetailDTO.LowestSalePrice).ToString();
                    }
                    if (holdField.IsHasFieldAuth(userDTO.ID.ToString(), "SA03", "Cost"))
                    {
                        newDTO.LatestCost = SCMFormat.FormatPrice(saleOrderDetailDTO.LatestCost).ToString();
                    }

                }
                // RetailPriceNew is set only when the inventory has a price row for the current
                // unit; otherwise the property keeps its default.
                if (invUnitPriceDTO1 != null)
                {
                    newDTO.RetailPriceNew = SCMFormat.FormatPrice(invUnitPriceDTO1.RetailPriceNew).ToString();
                }
                lstRetun.Add(newDTO);
            }
            DateTime 时间 = DateTime.Now;
            TimeSpan ts12 = 时间.TimeOfDay;
            // The elapsed time is the difference of two times of day in milliseconds, logged
            // together with the number of input lines.
            sprilog.Warn("手机端取价" + pm.InventoryList.Count + "本次用时：" + ((ts12.TotalMilliseconds) - (ts10.TotalMilliseconds)).ToString() + "毫秒");
            return returnValue;
        }
        #endregion
    }
}
