/*
 * Loads a sale order and prepares it for the client. It adds current stock, item images, per-line
 * warehouse and unit choices and permission flags, and for display it adds per-line follow-up
 * totals read by raw SQL. GetSaleOrderDTOForCopy and GetSaleOrderDTOForShow share one pipeline:
 * GetDetailAvailable, SetDetailInventoryImgUrl, SetMBAuth, SetVoucherDetailWarehouseAndUnitSource
 * and RemoveHeadRef. The show path also runs SetOtherFields, whose SQL row filters come from
 * GetPlaceHolderRightSql. ResolveDraft fills the same per-line choice lists on an unsaved order.
 * Quotation ids go from CirculationYYSaleOrderInfo into GetSaleOrderDTOFromSaleQuotations, which
 * filters the quotation lines and converts them into a new order.
 */
using AA.APP.Assistance.UFIDA.T.SCM.BP.SCMAA.BP;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Ufida.T.AA.DTO;
using Ufida.T.AA.FI.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.AA.Interface.MB;
using Ufida.T.ARAP.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.CS.DTO;
using Ufida.T.CS.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.SystemObject;
using Ufida.T.EAP.VoucherDesign.Interface;
using Ufida.T.EAP.VoucherExt.Interface;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.GL.DTO;
using Ufida.T.GL.Interface;
using Ufida.T.MB.DTO;
using Ufida.T.MB.Interface;
using Ufida.T.ME.Interface;
using Ufida.T.MP.Interface;
using Ufida.T.PR.DTO;
using Ufida.T.RE.DTO;
using Ufida.T.RE.Interface;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.Base.BusinessContext;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SCM.BusinessApplication.BillAuth;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.ST.Interface;
using Ufida.T.UA.SA;
using Ufida.T.UA.SA.SaleOrder;
using Ufida.T.UA.SA.SaleOrder.Convertor;
namespace Ufida.T.SA.BP
{
    public class MBSaleOrderBP
    {
        #region 属性声明
        /// <summary>
        /// Shared helper for operation rights, field rights and decimal formatting; SetMBAuth,
        /// SetOtherFields and ConvertToDecimal all go through it.
        /// </summary>
        ITxBusCommon com = ServiceFactory.getService() as ITxBusCommon;
        /// <summary>
        /// Workflow service used only by SetMBAuth, first to ask whether SA03 has any workflow and
        /// then whether this order is currently in one.
        /// </summary>
        IWFAuditService iWFAuditService = ServiceFactory.getService() as IWFAuditService;
        /// <summary>
        /// Row-rights service; SetMBAuth asks it whether the user may only work on vouchers they
        /// made.
        /// </summary>
        IHoldRowAuthService holdRowAuthService = ServiceFactory.getService() as IHoldRowAuthService;
        /// <summary>
        /// The user is captured once, when the instance is created; every rights check and
        /// placeholder replacement in this instance uses this snapshot, so a later change of
        /// BusinessContext.Current is not seen by an existing instance.
        /// </summary>
        UserInfo ctx = BusinessContext.Current.UserInfo; 
        #endregion

        string saleQuotationDetailSelectFields = @"SaleQuotationDetailDTO.SaleQuotation.{ID,Code,TS,VoucherDate},
SaleQuotationDetailDTO.{userdine_and_freeitem},SaleQuotationDetailDTO.{IdsaleQuotationDTO,Idproject,ID,Code,Ts,InventoryBarCode,Idinventory,ExpiryDate,PartnerInventoryCode,
PartnerInventoryName,SaleOrderIssueQuantity,SaleOrderIssueQuantity2,UnitExchangeRate,Idunit,Idunit2,CompositionQuantity,TaxPrice,
Discount,OrigDiscount,OrigDiscountPrice,TaxAmount,Tax,Price,OrigPrice,OrigTaxPrice,DiscountAmount,OrigTax,TaxRate,
DiscountPrice,OrigDiscountAmount,TaxFlag,OrigTaxAmount,DiscountRate,Quantity,Quantity2,RetailPrice,LatestCost,LatestPOrigTaxPrice,LatestSaleOrigTaxPrice,LowestSalePrice,SingleInvGrossProfit,GrossProfit,GrossProfitRate,"+ PromotionHelper.GetPromotionField()+"}";

        /// <summary>
        /// Returns the dictionary of an MBContexDTO that holds the loaded order and its permission
        /// flags; an unknown id surfaces as the BusinessException thrown by GetDetailAvailable.
        /// Compared with GetSaleOrderDTOForShow it skips the logistics code, attachment count,
        /// follow-up totals and template formatting.
        /// </summary>
        public Dictionary<string, object> GetSaleOrderDTOForCopy(string ID)
        {
            Ufida.T.MB.DTO.MBContexDTO dto = new Ufida.T.MB.DTO.MBContexDTO();

            SaleOrderDTO saleOrderDTO = null;
            // Must run first: every later step reads the loaded DTO and the Inventory and Unit
            // objects that GetDetailAvailable fills on each line.
            this.GetDetailAvailable(ID, out saleOrderDTO);
            SetDetailInventoryImgUrl(saleOrderDTO);//商品图片
            dto.VoucherDto = saleOrderDTO;

            // Flags are written onto the same MBContexDTO the dictionary is built from; SetMBAuth
            // may also rename VoucherState on the order itself for display.
            SetMBAuth(dto, saleOrderDTO);
            SetVoucherDetailWarehouseAndUnitSource(dto);//设置出库单中仓库来源和单位来源
            // Clears each line's link back to the header; it runs last, so the earlier steps still
            // see the link.
            RemoveHeadRef(saleOrderDTO);
            return dto.GetDictory();
        }

   
        /// <summary>
        /// Fills the WarehouseSource, UnitSource and FreeItems dynamic fields on the lines of an
        /// order that has not been loaded from storage, then returns the same object. Lines are
        /// checked for missing inventory, so partly filled drafts are accepted.
        /// </summary>
        public Ufida.T.EAP.Domains.DTO ResolveDraft(Ufida.T.EAP.Domains.DTO saleOrderDTO)
        {
            SaleOrderDTO dto = saleOrderDTO as SaleOrderDTO;

            MBInventory mbInventory = new MBInventory();
            List<Dictionary<string, string>> Warehouse = mbInventory.GetWareHourse();

            // Collects distinct inventory ids and skips lines without one; for example, lines with
            // inventories 7, 7 and none give ["7"].
            var InventoryIDs = new List<string>();
            foreach (var detailDTO in dto.SaleOrderDetails)
            {
                if (detailDTO.Idinventory != null && !InventoryIDs.Contains(detailDTO.Idinventory.ToString()))
                {
                    InventoryIDs.Add(detailDTO.Idinventory.ToString());
                }
            }

            // With no inventory on any line, the order is returned untouched, not even the
            // warehouse list is attached.
            if (InventoryIDs.Count == 0)
                return saleOrderDTO;

            SCMMBHelper helper = new SCMMBHelper();
            // Free items are fetched in one batch for all collected ids and keyed by inventory id
            // string.
            Dictionary<string, List<FreeItemEntity>> freeItemDictionary = helper.GetFreeItemsByInventoryIDs(InventoryIDs);

            IUnitService unitService = ServiceFactory.getService() as IUnitService;
            //优化：HashTable转换为字典
            var unitEntityHashTable = new Dictionary<string, Ufida.T.AA.DTO.UnitDTO>();
            foreach (var detailDTO in dto.GetDetails())
            {
                // Every line receives the same warehouse list object.
                detailDTO.SetDynamicFieldValue("WarehouseSource", Warehouse);
                var unitSource = new List<UnitEntity>();
                // Lines without an Inventory or without price-unit rows get only the warehouse
                // list; UnitSource and FreeItems are set only inside this check.
                if (detailDTO.Inventory != null && detailDTO.Inventory.InvUnitPriceDTOs != null)
                {
                    foreach (var item in detailDTO.Inventory.InvUnitPriceDTOs)
                    {
                        if (item.Unit != null)
                        {
                            UnitEntity unitEntity = new UnitEntity();
                            UnitDTO unitEntityCopy;
                            // The cache is filled on first sight of a unit id, so repeated ids
                            // never hit Dictionary.Add twice.
                            if (unitEntityHashTable.ContainsKey(item.Idunit.ToString()))
                            {
                                unitEntityCopy = unitEntityHashTable[item.Idunit.ToString()];
                            }
                            else
                            {
                                unitEntityCopy = unitService.FindById(item.Idunit.ToString());
                                unitEntityHashTable.Add(item.Idunit.ToString(), unitEntityCopy);
                            }
                            // ID and name come from the price row's Unit object and the change
                            // rate from the price row, while change types and the main-unit mark
                            // come from the unit service record for Idunit.
                            unitEntity.ID = item.Unit.ID.ToString();
                            unitEntity.Name = item.Unit.Name;
                            unitEntity.ChangeRate = item.RateOfExchange;
                            unitEntity.ChangeType = unitEntityCopy.ChangeType;
                            unitEntity.ChangeType1 = unitEntityCopy.ChangeType1;
                            unitEntity.IsMainUnit = unitEntityCopy.IsMainUnit;
                            unitSource.Add(unitEntity);
                        }
                    }
                    detailDTO.SetDynamicFieldValue("UnitSource", unitSource);
                    // FreeItems is set only when the batch returned an entry for this inventory;
                    // otherwise the field is left unset rather than empty.
                    if (freeItemDictionary.ContainsKey(detailDTO.Inventory.ID.ToString()))
                    {
                        detailDTO.SetDynamicFieldValue("FreeItems", freeItemDictionary[detailDTO.Inventory.ID.ToString()]);
                    }
                }
            }

            return dto;

        }


        /// <summary>
        /// Static form of the same per-line filling, used on an order loaded by GetDetailAvailable
        /// inside an MBContexDTO. It also computes a return rate. Unlike ResolveDraft it expects
        /// every line to have Idinventory, Inventory and InvUnitPriceDTOs set, and it continues
        /// even when no inventory id is collected.
        /// </summary>
        public static void SetVoucherDetailWarehouseAndUnitSource(Ufida.T.MB.DTO.MBContexDTO dto)
        {
            SaleOrderDTO delivery = dto.VoucherDto as SaleOrderDTO;
            MBInventory mbInventory = new MBInventory();
            List<Dictionary<string, string>> Warehouse = mbInventory.GetWareHourse();

            List<string> InventoryIDs = new List<string>();
            // Distinct inventory ids for the batched free-item lookup; duplicates across lines are
            // requested once.
            foreach (SaleOrderDetailDTO detailDTO in delivery.SaleOrderDetails)
            {
                if (!InventoryIDs.Contains(detailDTO.Idinventory.ToString()))
                {
                    InventoryIDs.Add(detailDTO.Idinventory.ToString());
                }
            }
            SCMMBHelper helper = new SCMMBHelper();
            Dictionary<string, List<FreeItemEntity>> freeItemDictionary = helper.GetFreeItemsByInventoryIDs(InventoryIDs);

            IUnitService unitService = ServiceFactory.getService() as IUnitService;
            //优化：HashTable转换为字典
            var unitEntityHashTable = new Dictionary<string, Ufida.T.AA.DTO.UnitDTO>();
            foreach (SaleOrderDetailDTO detailDTO in delivery.GetDetails())
            {
                detailDTO.SetDynamicFieldValue("WarehouseSource", Warehouse);
                var unitSource = new List<UnitEntity>();                

                //添加计算退货率
                if (detailDTO.Inventory.SaleCount.HasValue)
                {
                    if (detailDTO.Inventory.SaleCount.Value != 0)
                    {
                        if (detailDTO.Inventory.SaleReturnCount.HasValue)
                        {
                            detailDTO.Inventory.SaleReturnPercentRate = Math.Abs(decimal.Round(detailDTO.Inventory.SaleReturnCount.Value / detailDTO.Inventory.SaleCount.Value, 4));
                        }
                    }
                }
                // Builds the unit choices exactly as ResolveDraft does: the name and rate come
                // from the price row and the change types from the cached unit service record.
                foreach (InvUnitPriceDTO item in detailDTO.Inventory.InvUnitPriceDTOs)
                {
                    if (item.Unit != null)
                    {
                        UnitEntity unitEntity = new UnitEntity();
                        UnitDTO unitEntityCopy;
                        if (unitEntityHashTable.ContainsKey(item.Idunit.ToString()))
                        {
                            unitEntityCopy = unitEntityHashTable[item.Idunit.ToString()];
                        }
                        else
                        {
                            unitEntityCopy = unitService.FindById(item.Idunit.ToString());
                            unitEntityHashTable.Add(item.Idunit.ToString(), unitEntityCopy);
                        }
                        unitEntity.ID = item.Unit.ID.ToString();
                        unitEntity.Name = item.Unit.Name;
                        unitEntity.ChangeRate = item.RateOfExchange;
                        unitEntity.ChangeType = unitEntityCopy.ChangeType;
                        unitEntity.ChangeType1 = unitEntityCopy.ChangeType1;
                        unitEntity.IsMainUnit = unitEntityCopy.IsMainUnit;
                        unitSource.Add(unitEntity);
                    }
                }
                // UnitSource is set on every line, even when no price row has a unit, in which
                // case it is an empty list.
                detailDTO.SetDynamicFieldValue("UnitSource", unitSource);

                if (freeItemDictionary.ContainsKey(detailDTO.Inventory.ID.ToString()))
                {
                    detailDTO.SetDynamicFieldValue("FreeItems", freeItemDictionary[detailDTO.Inventory.ID.ToString()]);
                }
            }
        }

        /// <summary>
        /// Loads the order by id through SaleOrderBP and throws BusinessException "SA_MB00012" when
        /// nothing is found. It attaches stock figures and makes sure every line has its Inventory
        /// and Unit objects.
        /// </summary>
        public void GetDetailAvailable(object id, out SaleOrderDTO dto)
        {
            SaleOrderDTO order = new SaleOrderBP().FindById(id);
            if (order == null) throw new BusinessException ("SA_MB00012");
            // The header and every line are flagged Modified only around the stock call, then set
            // back to Unchanged, so the DTO handed back carries no pending-change state.
            order.Status = DTOStatus.Modified;
            foreach (SaleOrderDetailDTO detail in order.SaleOrderDetails)
            {
                detail.Status = DTOStatus.Modified;
            }

            GetAvailableQuantity(order);
            order.Status = DTOStatus.Unchanged;
            foreach (SaleOrderDetailDTO detail in order.SaleOrderDetails)
            {
                detail.Status = DTOStatus.Unchanged;
            }


            // The out value is assigned before the lookups below, but it is the same object, so
            // the filled Inventory and Unit objects are still visible to the caller.
            dto = order;

            //存货信息
            IInventoryService IKS = ServiceFactory.getService() as IInventoryService;
            IUnitService serves = ServiceFactory.getService() as IUnitService;
            // Lines lacking an Inventory or Unit object get one by id lookup; lines that already
            // have one keep it.
            foreach (SaleOrderDetailDTO detail in order.SaleOrderDetails)
            {
                if (detail.Inventory == null)
                {
                    detail.Inventory = IKS.FindById(detail.Idinventory);
                }
                if (detail.Unit == null)
                {
                    detail.Unit = serves.FindById(detail.Idunit);
                }
            }
        }

        /// <summary>
        /// 给銷售訂單设置商品图片列表信息
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        public void SetDetailInventoryImgUrl(SaleOrderDTO saleOrderDTO)
        {
            var isShowImageFile = MBCommon.MBVoucherTableColumnIsShow("SaleOrder", "SaleOrderDetails", "Inventory_ImageFile");
            Dictionary<string, List<InventoryImageEntity>> invImageList = null;

            if (saleOrderDTO != null && saleOrderDTO.SaleOrderDetails != null 
                && saleOrderDTO.SaleOrderDetails.Count() > 0 && isShowImageFile)
            {

                Dictionary<string, string> invImageDic = new Dictionary<string, string>();
                // Builds an inventory id to image file map from lines that have both an inventory
                // and a non-empty ImageFile; for duplicate inventories the first line wins.
                saleOrderDTO.SaleOrderDetails.Where(t => t.Idinventory != null && t.Inventory != null && !string.IsNullOrEmpty(t.Inventory.ImageFile)).ForEach(t =>
                {
                    if (!invImageDic.ContainsKey(t.Idinventory.ToString()))
                    {
                        invImageDic.Add(t.Idinventory.ToString(), t.Inventory.ImageFile);
                    }
                });

                invImageList = (ServiceFactory.getService() as IMBAAInventory).GetInventoryImageList(invImageDic);
            }

            // A line gets InventoryImageList only when its inventory id has an entry in the
            // returned map; the map is keyed by Idinventory but read through Inventory.ID.
            foreach (SaleOrderDetailDTO detailDTO in saleOrderDTO.SaleOrderDetails)
            {
                if (detailDTO.Inventory != null && invImageList != null && invImageList.ContainsKey(detailDTO.Inventory.ID.ToString()))
                {
                    detailDTO.SetDynamicFieldValue("InventoryImageList", invImageList[detailDTO.Inventory.ID.ToString()]);
                }
            }
        }

        /// <summary>
        /// Sets the voucher type code "sa03", the source voucher type code and the business type
        /// code and id as dynamic fields on the order, using empty strings when the type objects
        /// are missing. Then it hands the whole order to GetBatchVoucherCurentStock in one call.
        /// </summary>
        private void GetAvailableQuantity(SaleOrderDTO saleOrderDTO)
        {
            ICurrentStock service = ServiceFactory.getService() as ICurrentStock;
            saleOrderDTO.SetDynamicFieldValue("VoucherTypeCode", "sa03");
            saleOrderDTO.SetDynamicFieldValue("SourceVoucherTypeCode", saleOrderDTO.SourceVoucherType == null ? string.Empty : saleOrderDTO.SourceVoucherType.Code);
            saleOrderDTO.SetDynamicFieldValue("BusiTypeCode", saleOrderDTO.BusinessType == null ? string.Empty : saleOrderDTO.BusinessType.Code);
            saleOrderDTO.SetDynamicFieldValue("BusiTypeID", saleOrderDTO.BusinessType == null ? string.Empty : saleOrderDTO.BusinessType.ID);
            service.GetBatchVoucherCurentStock(saleOrderDTO);
        }

        /// <summary>
        /// Computes the client's permission flags for this order. Checks run top to bottom and
        /// later ones can revoke what earlier ones granted. Example: state "181", audit required,
        /// not in approval, and the user is the maker with Delete right gives IsEdit and IsDelete
        /// true, but one line with IsPlanCostMarkup at the end turns both false again.
        /// </summary>
        private void SetMBAuth(Ufida.T.MB.DTO.MBContexDTO dto, SaleOrderDTO saleOrderDTO)
        {

            // IsTip is true when more than one subscription row references this order.
            if (GetSaleOrderSybDTO(saleOrderDTO.ID).Count > 1)
            {
                dto.IsTip = true;
            }
            else
            {
                dto.IsTip = false;
            }

            //存在未执行完成的数据
            dto.IsToOrder = false;
            // IsToOrder is evaluated only for state "189"; every other state leaves it false.
            if (saleOrderDTO.VoucherState.Id.Equals("189"))
            {
                StringBuilder builder = new StringBuilder();

                // The option decides the per-line condition: either unexecuted quantity against
                // ExecutedQuantity/ExecutedQuantity2, or no serial numbers. Both are limited to
                // this order's id.
                if (!SCMOption.IsExceedingOrderWhenDelivery())
                {
                    builder.Append(Ufida.T.UA.SA.QuantityUtil.GenerateUnExecuteFinishedSql(typeof(SaleOrderDetailDTO), "ExecutedQuantity", "ExecutedQuantity2"));
                    builder.Append($"  and SaleOrder.id ={saleOrderDTO.ID}");
                }
                else
                {
                    builder.Append("  (SaleOrderDetailDTO.SNCount = 0 or SaleOrderDetailDTO.SNCount is null)");
                    builder.Append($"  and SaleOrder.id ={saleOrderDTO.ID}");
                }
                // When this option is on, the extra condition is ANDed on, so only lines matching
                // it can make IsToOrder true.
                if (SCMOption.SAProcessSaleDispatchToSaleDelivery())
                {
                    //劳务费不生成发货单
                    builder.Append($"  and (Inventory.IsLaborCost = 1 or (SaleOrder.idbusinesstype ={SaleDeliveryBusinessType.Return.ID} and SaleOrder.ReturnOrderType={ReturnOrderType.MoneyOnly.Id})) ");
                }

                var persister = new NewDTOPersister();

                // IsToOrder becomes true as soon as at least one detail row matches the built
                // condition.
                if (persister.GetCount(new SaleOrderDetailDTO(), builder.ToString()) > 0)
                {
                    dto.IsToOrder = true;
                }else
                
                {
                    dto.IsToOrder = false;
                }
            }

            // The per-order approval check runs only when SA03 has any workflow; without one,
            // isapproving stays false.
            bool hasWfApp = iWFAuditService.CheckHasInProcess("SA03");

            #region 	是否需要审核
            //审核
            bool istherenowf = (ServiceFactory.getService() as IVoucherTypeService).IsNeedAudit("SA03");
            #endregion
            //审批状态
            bool isapproving = false;
            if (hasWfApp)
            {
                isapproving = iWFAuditService.ChecHasInProcess("SA03", saleOrderDTO.ID.ToString());
            }

            //编辑权限
            if ((saleOrderDTO.VoucherState.Id.Equals("181", StringComparison.OrdinalIgnoreCase)) ||
                saleOrderDTO.VoucherState.Id.Equals("1647", StringComparison.OrdinalIgnoreCase))
            {
                dto.IsEdit = true;
            }
            else
            {
                dto.IsEdit = false;
            }

            //无工作流设置
            if (!istherenowf)
            {
                dto.IsEdit = true;
            }

            //审批中
            if (isapproving)
            {
                if (!saleOrderDTO.VoucherState.Id.Equals("189", StringComparison.OrdinalIgnoreCase))
                {
                    saleOrderDTO.VoucherState.Name = "审批中";
                    dto.IsEdit = false;
                }
            }

            // A user restricted to their own vouchers cannot edit an order made by someone else.
            if (holdRowAuthService.IsHasVoucherByMaker(ctx.UserID) && ctx.UserID != saleOrderDTO.MakerId.ToString())
            {
                dto.IsEdit = false;
            }
            //经销的单据不能修改，只能查看
            if (saleOrderDTO?.DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id)
            {
                ISaleOrderService service = ServiceFactory.getService() as ISaleOrderService;

                try
                {
                    service.IsExecuted(saleOrderDTO);
                }
                catch (Exception)
                {
                    dto.IsEdit = false;
                }
            }

            //            菜单删除设置：
            //            1.无审批流设置为true：状态为编辑态，制单人是自己或者是账套管理员才有删除权限
            //2.未在审批状态和状态在编辑态以作废态制单人是自己或者是账套管理员才有权限删除
            dto.IsDelete = false;
            // Delete needs the Delete operation right on SA03. Within that, either branch grants
            // it to an account admin or the maker. The first branch also needs the order not to be
            // in approval and not in state "189"; the second needs SA03 to have no audit. Because
            // && binds tighter than ||, admin alone satisfies the user test.
            if (com.IsHaveOperatAuth(ctx.UserID, "SA03", "Delete"))
            {
                if ((!isapproving) && !saleOrderDTO.VoucherState.Id.ToString().Equals("189", StringComparison.OrdinalIgnoreCase))
                {
                    if (ctx.IsAccountAdmin || ctx.UserID != null && ctx.UserID.ToString().Equals(saleOrderDTO.MakerId.ToString()))
                    {
                        {
                            dto.IsDelete = true;
                        }
                    }
                }
                if (!istherenowf)
                {
                    if (ctx.IsAccountAdmin || ctx.UserID != null && ctx.UserID.ToString().Equals(saleOrderDTO.MakerId.ToString()))
                    {
                        {
                            dto.IsDelete = true;
                        }
                    }
                }
            }



            //附件只有看权限,看+编辑权限，看+编辑+删除权限
            bool read = com.IsHaveOperatAuth(ctx.UserID, "SA03", "AttachmentRead");
            bool attEdit = com.IsHaveOperatAuth(ctx.UserID, "SA03", "AttachmentEdit");
            bool attDel = com.IsHaveOperatAuth(ctx.UserID, "SA03", "AttachmentChange");
            // Without the read right, both attachment flags are false. With it, AttachmentEdit
            // becomes true with the edit right in state "181"/"1647", or with the change right in
            // state "189"; no separate delete flag is set.
            if (read)
            {
                dto.AttachmentRead = true;
                if (attEdit)
                {
                    if (saleOrderDTO.VoucherState.Id.ToString().ToUpper().Equals("181", StringComparison.OrdinalIgnoreCase) ||
                        saleOrderDTO.VoucherState.Id.ToString().ToUpper().Equals("1647", StringComparison.OrdinalIgnoreCase))
                    {
                        dto.AttachmentEdit = true;
                    }
                }
                if (attDel)
                {
                    if (saleOrderDTO.VoucherState.Id.ToString().ToUpper().Equals("189", StringComparison.OrdinalIgnoreCase))
                    {
                        dto.AttachmentEdit = true;
                    }
                }
            }
            else
            {
                dto.AttachmentRead = false;
                dto.AttachmentEdit = false;
            }


            // Installment receive type turns off edit, delete and IsToOrder regardless of
            // everything above.
            if (saleOrderDTO.ReciveType != null && saleOrderDTO.ReciveType.Id == SaleReciveType.Installment.Id)
            {
                dto.IsEdit = false;
                dto.IsDelete = false;
                dto.IsToOrder = false;
            }

            //价税合计修改后不可删除不可修改不可复制
            bool IsPlanCostMarkup = false;
            // One line with IsPlanCostMarkup is enough to turn off edit, delete and copy; IsCopy
            // is only ever cleared here, so otherwise it keeps its default.
            foreach (var temp in saleOrderDTO.SaleOrderDetails)
            {
                if (temp.IsPlanCostMarkup)
                {
                    IsPlanCostMarkup = true;
                }
            }
            if (IsPlanCostMarkup)
            {
                dto.IsEdit = false;
                dto.IsDelete = false;
                dto.IsCopy = false;
            }
        }

        /// <summary>
        /// Finds subscription rows whose idsaleorderdto equals the id as text; a null id compares
        /// against an empty quoted string and so finds nothing useful.
        /// </summary>
        private IList GetSaleOrderSybDTO(object id)
        {
            OqlCommand oql = new OqlCommand();
            oql.WhereOql = "idsaleorderdto = '" + (id != null ? id.ToString() : null) + "'";
            return new NewDTOPersister().Search(new SaleOrderSubscriptionDTO(), oql);
        }

        /// <summary>
        /// Clears each line's SaleOrder reference in place; the header keeps its list of lines.
        /// </summary>
        private void RemoveHeadRef(SaleOrderDTO dto)
        {
            foreach (SaleOrderDetailDTO detail in dto.SaleOrderDetails)
            {
                detail.SaleOrder = null;
            }
        }


        /// <summary>
        /// Builds the display form of an order. It follows the copy pipeline, adds the logistics
        /// code, attachment count and follow-up totals, and then replaces VoucherDto in the result
        /// with the SA03 data-template output. The detail dictionaries of that output get five
        /// follow-up values lifted to top-level keys.
        /// </summary>
        public Dictionary<string, object> GetSaleOrderDTOForShow(string ID)
        {
            IDataTemplateService service = ServiceFactory.getService() as IDataTemplateService;

            Ufida.T.MB.DTO.MBContexDTO dto = new Ufida.T.MB.DTO.MBContexDTO();

            SaleOrderDTO saleOrderDTO = null;
            this.GetDetailAvailable(ID, out saleOrderDTO);
            SetDetailInventoryImgUrl(saleOrderDTO);//商品图片

            //物流单号
            GetLogisticsVoucherCodeProcessor processor = new GetLogisticsVoucherCodeProcessor();
            // The logistics code is stored as a field value before the order is turned into
            // dictionaries, so it appears in both forms.
            saleOrderDTO.SetFieldValue("LogisticsVoucherCode", processor.Execute(saleOrderDTO));

            dto.VoucherDto = saleOrderDTO;
            SetMBAuth(dto, saleOrderDTO);
            SetVoucherDetailWarehouseAndUnitSource(dto);//设置出库单中仓库来源和单位来源
            IAttachmentService attachment = ServiceFactory.getService() as IAttachmentService;
            var VoucherType = "SaleOrder";

            // The attachment count is looked up by voucher type "SaleOrder" and the raw id string
            // passed in.
            var vchAttCount = attachment.GetVchAttCount(VoucherType, ID);
            saleOrderDTO.SetFieldValue("AttachmentCount", vchAttCount);

            RemoveHeadRef(saleOrderDTO);

            // SetOtherFields runs after RemoveHeadRef; it reads only the order's id, state and
            // line Ts values, so the missing back links do not affect it.
            SetOtherFields((dto.VoucherDto as SaleOrderDTO));

            // This dictionary carries the flags; its VoucherDto entry is overwritten below with
            // the template form of the order.
            Dictionary<string, object> resultDic = dto.GetDictory();

            // The template output keeps each line's dynamic fields as two parallel lists,
            // DynamicPropertyKeys and DynamicPropertyValues, with lowercase keys.
            Dictionary<string, object> voucherDictionary = service.GetData("SA03", dto.VoucherDto);
            // Lifts OrderQuantity, DeliveryQuantity, OutStockQuantity, InvoiceQuantity and
            // BackAmount from the dynamic lists to top-level keys when not already present. For
            // example, keys ["orderquantity"] with values ["5"] give detailDic["OrderQuantity"] =
            // "5"; a missing key is skipped.
            foreach (Dictionary<string, object> detailDic in voucherDictionary["SaleOrderDetails"] as IList)
            {
                ArrayList dynamicPropertyKeys = detailDic["DynamicPropertyKeys"] as ArrayList;
                ArrayList dynamicPropertyValues = detailDic["DynamicPropertyValues"] as ArrayList;
                if (!detailDic.ContainsKey("OrderQuantity"))
                {
                    int quantityIndex = dynamicPropertyKeys.IndexOf("OrderQuantity".ToLower());
                    if (quantityIndex >= 0) detailDic.Add("OrderQuantity", dynamicPropertyValues[quantityIndex]);
                }
                if (!detailDic.ContainsKey("DeliveryQuantity"))
                {
                    int deliveryQuantityIndex = dynamicPropertyKeys.IndexOf("DeliveryQuantity".ToLower());
                    if (deliveryQuantityIndex >= 0) detailDic.Add("DeliveryQuantity", dynamicPropertyValues[deliveryQuantityIndex]);
                }
                if (!detailDic.ContainsKey("OutStockQuantity"))
                {
                    int outStockQuantityIndex = dynamicPropertyKeys.IndexOf("OutStockQuantity".ToLower());
                    if (outStockQuantityIndex >= 0) detailDic.Add("OutStockQuantity", dynamicPropertyValues[outStockQuantityIndex]);
                }
                if (!detailDic.ContainsKey("InvoiceQuantity"))
                {
                    int invoiceQuantityIndex = dynamicPropertyKeys.IndexOf("InvoiceQuantity".ToLower());
                    if (invoiceQuantityIndex >= 0) detailDic.Add("InvoiceQuantity", dynamicPropertyValues[invoiceQuantityIndex]);
                }
                if (!detailDic.ContainsKey("BackAmount"))
                {
                    int outStockQuantityIndex = dynamicPropertyKeys.IndexOf("BackAmount".ToLower());
                    if (outStockQuantityIndex >= 0) detailDic.Add("BackAmount", dynamicPropertyValues[outStockQuantityIndex]);
                }
            }
            resultDic["VoucherDto"] = voucherDictionary;
            return resultDic;
        }

        /// <summary>
        /// Reads follow-up totals per line through SQL and writes them onto matching lines as
        /// dynamic fields that GetSaleOrderDTOForShow later lifts out.
        /// </summary>
        private void SetOtherFields(SaleOrderDTO dto)
        {
            UFTable uFTable = new UFTable();
            var quantityPrecision = SCMFormat.GetQuantityPrecision();
            // State "181" orders use GetInventoryInfo, whose delivery, out-stock, invoice and
            // receive columns are literal zeros; every other state uses the summed figures from
            // GetAllInfo.
            if (dto.VoucherState.Id != "181")
            {
                uFTable = GetAllInfo(dto.ID);
            }
            else
            {
                uFTable = GetInventoryInfo(dto.ID);
            }
            com.IsHaveFieldAuth(ctx.UserID, "SA03", "OrigTaxPrice");
            com.IsHaveFieldAuth(ctx.UserID, "SA03", "OrigTaxAmount");
            // BackAmount is filled only with the ReceiveAmount field right under "SA8016";
            // otherwise every line gets an empty string instead of a number.
            bool backAmount = com.IsHaveFieldAuth(ctx.UserID, "SA8016", "ReceiveAmount");
            var ReturnTraceDic = new Dictionary<string, ReturnTraceInfoEntity>();
            // One entry per result row, keyed by the detail Ts text. Quantities are formatted at
            // the system quantity precision and the amount at 2 digits; when two rows share a Ts,
            // the first row is kept.
            foreach (DataRow dr in uFTable.DataTable.Rows)
            {
                var info = new ReturnTraceInfoEntity();
                info.Ts = dr["Ts"].ToString();
                info.Quantity = ConvertToDecimal(dr, "BaseQuantity", quantityPrecision).ToString();
                info.DeliveryQuantity = ConvertToDecimal(dr, "DeliveryQuantity", quantityPrecision).ToString();
                info.OutStockQuantity = ConvertToDecimal(dr, "SaleOutQuantity", quantityPrecision).ToString();
                info.InvoiceQuantity = ConvertToDecimal(dr, "InvoiceQuantity", quantityPrecision).ToString();
                if (backAmount)
                {
                    info.BackAmount = ConvertToDecimal(dr, "ReceiveAmount", 2).ToString();
                }
                else
                {
                    info.BackAmount = string.Empty;
                }
                if (!ReturnTraceDic.ContainsKey(info.Ts))
                {
                    ReturnTraceDic.Add(info.Ts, info);
                }
            }
            // Lines are matched to rows by Ts; a line absent from the result, for example one
            // filtered out by row rights, gets none of these fields.
            foreach (SaleOrderDetailDTO detail in dto.SaleOrderDetails)
            {
                var ts = detail.Ts;
                if (ReturnTraceDic.ContainsKey(ts))
                {
                    detail.SetDynamicFieldValue("OrderQuantity", ReturnTraceDic[ts].Quantity);
                    detail.SetDynamicFieldValue("DeliveryQuantity", ReturnTraceDic[ts].DeliveryQuantity);
                    detail.SetDynamicFieldValue("OutStockQuantity", ReturnTraceDic[ts].OutStockQuantity);
                    detail.SetDynamicFieldValue("InvoiceQuantity", ReturnTraceDic[ts].InvoiceQuantity);
                    detail.SetDynamicFieldValue("BackAmount", ReturnTraceDic[ts].BackAmount);
                }
            }
        }

        /// <summary>
        /// A null row, or a cell whose text is empty, returns 0; a SQL NULL arrives as DBNull,
        /// whose text is empty, so it also yields 0. Other text goes through decimal.Parse with the
        /// current culture, which throws on non-numeric text, and then through com.FormatToDecimal
        /// with the given digits.
        /// </summary>
        public decimal ConvertToDecimal(DataRow row, string col, int digits)
        {
            if (row == null || row[col].ToString() == string.Empty) { return 0; }
            var dealproductQuantity = row[col] == null ? 0 : decimal.Parse(row[col].ToString());
            return com.FormatToDecimal(dealproductQuantity, digits);
        }

        /// <summary>
        /// Returns one row per line of the given order with item, unit, price and memo columns,
        /// free items, user-defined fields and Ts. The follow-up quantity and amount columns are
        /// constant zeros, and the rows are limited by inventory and project row rights.
        /// </summary>
        private UFTable GetInventoryInfo(object saleOrderId)
        {
            var sql = @"select  inv.id as inventoryID,detail.id, inv.name as InventoryName, inv.code as InventoryCode,
                            unit.name as unit ,detail.quantity as BaseQuantity ,detail.origtaxPrice as taxprice ,
                            detail.origtaxAmount as taxamount ,0 as DeliveryQuantity,
                            0 as SaleOutQuantity,
                            0 as InvoiceQuantity,
                            0 as ReceiveAmount ,
                             detail.IsPresent as IsPresent,
                             detail.IsClose as IsClose,
                             inv.specification as specification,
                            detail.freeItem0,
                            detail.freeItem1,
                            detail.freeItem2,
                            detail.freeItem3,
                            detail.freeItem4,
                            detail.freeItem5,
                            detail.freeItem6,
                            detail.freeItem7,
                            detail.freeItem8,
                            detail.freeItem9,
                            detail.detailmemo,
                            detail.Ts,detail.IsPromotionPresent
 " + SCMUserDefineField.GetUserDefineFields("SaleOrder", "SaleOrderDetailDTO", "detail", ".", UserDefineFieldsEnum.ALL) + @"
                            from SA_SaleOrder_b detail 
                            left join AA_Unit unit on unit.id=detail.idunit
                             left join AA_Inventory inv on inv.id=detail.idinventory
                            where  detail.idSaleOrderDTO ='{0}' {authWhere}  ";
            var authSql = @" and {detail.idinventory_InventoryDTO}
                                and {detail.idproject_ProjectDTO} ";
            // String Replace is used instead of string.Format because the template holds
            // "{authWhere}", which Format would reject. The id goes in first, then the rights
            // conditions resolved by GetPlaceHolderRightSql.
            sql = sql.Replace("{0}", saleOrderId.ToString());
            sql = sql.Replace("{authWhere}", GetPlaceHolderRightSql(authSql, ctx.UserID));
            return DBSessionFactory.getUserCtrlTranSession().findTable(sql);
        }

        /// <summary>
        /// 占位符权限替换
        /// </summary>
        /// <param name="inputSql">输入的SQL语句</param>
        /// <param name="userid">用户ID</param>
        /// <returns></returns>
        public static string GetPlaceHolderRightSql(string inputSql, string userid)
        {
            // Matches '{', letters, any single character (the unescaped '.' is a wildcard),
            // letters, '_', letters or '$', and '}'. Distinct matches are collected so each rights
            // lookup happens once even if a placeholder repeats.
            string reg = "{[a-zA-Z]+.[a-zA-Z]+_[a-zA-Z$]+}";
            MatchCollection mc = Regex.Matches(inputSql, reg);

            List<string> matchValues = new List<string>();
            foreach (Match m in mc)
            {
                if (!matchValues.Contains(m.Value))
                {
                    matchValues.Add(m.Value);
                }
            }

            // Wrapping with "is Null or ... in (...)" keeps rows whose field is empty while
            // limiting filled values to the user's allowed set.
            string Formater = "({0} is Null or {0} in ({1}))";

            IHoldRowAuthService serviceHoldAuth = ServiceFactory.getService() as IHoldRowAuthService;
            foreach (var matchValue in matchValues)
            {
                // The match is split at its first '_': "{detail.idproject_ProjectDTO}" gives the
                // field "detail.idproject" and the rights name "ProjectDTO".
                int dotIndex = matchValue.IndexOf('_');
                string filedName = matchValue.Substring(1, dotIndex - 1);//去掉前面的括号
                string authName = matchValue.Substring(dotIndex + 1, matchValue.Length - dotIndex - 2);//去掉后面的括号

                bool isReplaceQuote = false;
                // A '$' in the rights name drops the name's first character and later doubles
                // every single quote, so the condition can sit inside a quoted SQL string:
                // "{a.b_$X}" looks up "X".
                if (authName.Contains('$'))
                {
                    isReplaceQuote = true;
                    authName = authName.Substring(1);
                }

                string result = serviceHoldAuth.GetRowAuthSqlByName(userid, authName);
                string formatStr = string.Empty;

                // A result equal to "1=1" (trimmed only for the first comparison) or "1 =1" or "1=
                // 1" is used verbatim. Anything else is wrapped, for example "(detail.idproject is
                // Null or detail.idproject in (<result>))".
                if (result.Trim() != "1=1" && result != "1 =1" && result != "1= 1")
                {
                    formatStr = string.Format(Formater, filedName, result);
                }
                else
                {
                    formatStr = result;
                }

                if (isReplaceQuote)
                {
                    formatStr = formatStr.Replace("'", "''");
                }
                // String.Replace swaps every occurrence of the placeholder, so duplicates in the
                // input are all resolved by the single lookup.
                inputSql = inputSql.Replace(matchValue, formatStr);
            }
            return inputSql;
        }

        /// <summary>
        /// Returns follow-up totals for every line of an order whose state is not "181". The inner
        /// query computes, per line, the base quantity and the delivered, out-stock and invoiced
        /// base quantities from source-relation rows whose source type is SA03 and whose target
        /// state is "189" or "231", plus the received amount. The outer query groups by item and
        /// line columns, and sets out-stock to zero for labor-cost items.
        /// </summary>
        private UFTable GetAllInfo(object saleOrderId)
        {
            // The user-defined field list is inserted in the outer select, the inner select, the
            // inner GROUP BY and the outer GROUP BY; all four must stay the same, or the grouped
            // query selects columns it does not group.
            var sql = @"SELECT  inventoryid as inventoryID, InventoryCode,InventoryName,specification,                
                                   quantity, taxprice, taxamount,unitid,unit,   
                                   SUM(BaseQuantity) as BaseQuantity,SUM(DeliveryQuantity) as DeliveryQuantity,(case when inventory.IsLaborCost=1 then 0 else Sum(saleoutquantity) end ) AS saleoutquantity,SUM(InvoiceQuantity) as InvoiceQuantity,SUM(ReceiveAmount) as ReceiveAmount
                                   ,IsPresent,IsClose,SaleOrderDetailTs as Ts,IsPromotionPresent,PriceStrategyTypeId,PromotionSingleVoucherID,a.freeItem0,a.freeItem1,a.freeItem2,a.freeItem3,a.freeItem4,a.freeItem5,a.freeItem6,a.freeItem7,a.freeItem8,a.freeItem9,a.detailmemo
" + SCMUserDefineField.GetUserDefineFields("SaleOrder", "SaleOrderDetailDTO", "a", ".", UserDefineFieldsEnum.ALL) + @"
                           FROM (SELECT inventory.id AS inventoryid,  Inventory.Code as InventoryCode,Inventory.Name as InventoryName,SUM(isnull(SaleOrderDetailDTO.BaseQuantity,0)) as BaseQuantity,isnull(
                                    (
                                    SELECT SUM(isnull(SaleDeliverySourceRelation.BaseQuantity,0)) FROM SA_SaleDeliverySourceRelation SaleDeliverySourceRelation 
                                    LEFT JOIN SA_SaleDelivery SaleDelivery ON SaleDelivery.id=SaleDeliverySourceRelation.voucherId
                                    WHERE SaleDeliverySourceRelation.SourceVoucherDetailId=SaleOrderDetailDTO.ID and SaleDeliverySourceRelation.idsourcevouchertype in (select id from  SM_VoucherType where code in('SA03'))  and (SaleDelivery.VoucherState='189' OR SaleDelivery.VoucherState='231') 
                                    )
                                    ,0) as DeliveryQuantity,
                                    case
                                        when '{SAWorkflow}'='true' then
                                            isnull((SELECT SUM(isnull(SaleDeliverySourceRelation.BaseQuantity,0)) FROM SA_SaleDeliverySourceRelation SaleDeliverySourceRelation 
                                            LEFT JOIN SA_SaleDelivery SaleDelivery ON SaleDelivery.id=SaleDeliverySourceRelation.voucherId
                                            WHERE SaleDeliverySourceRelation.SourceVoucherDetailId=SaleOrderDetailDTO.ID and SaleDeliverySourceRelation.idsourcevouchertype in (select id from  SM_VoucherType where code in('SA03')) and (SaleDelivery.VoucherState='189' OR SaleDelivery.VoucherState='231') 
                                            ),0)
                                        else
                                            isnull((SELECT SUM(isnull(RDRecordSourceRelation.BaseQuantity,0)) FROM ST_RDRecordSourceRelation RDRecordSourceRelation 
                                            LEFT JOIN ST_RDRecord_b RDRecordDetailDTO on RDRecordDetailDTO.id=RDRecordSourceRelation.idRDRecordDetailDTO
                                            LEFT JOIN ST_RDRecord RDRecord ON RDRecordDetailDTO.idRDRecordDTO= RDRecord.id and RDRecord.rddirectionflag=0 and RDRecord.idVoucherType in ('19','65')
                                            WHERE RDRecordSourceRelation.SourceVoucherDetailId=SaleOrderDetailDTO.ID and RDRecordSourceRelation.idsourcevouchertype in (select id from  SM_VoucherType where code in('SA03')) and RDRecord.idVoucherType is not null  and (RDRecord.VoucherState='189' OR RDRecord.VoucherState='231') ),0)
                                    end           
                                    as SaleOutQuantity,
                                   isnull((SELECT SUM(isnull(SaleInvoiceSourceRelation.BaseQuantity,0)) 
                               FROM [SA_SaleInvoiceSourceRelation] SaleInvoiceSourceRelation
                               LEFT JOIN SA_SaleInvoice SaleInvoice on SaleInvoiceSourceRelation.voucherId =SaleInvoice.id
                               WHERE SaleInvoiceSourceRelation.SourceVoucherDetailId=SaleOrderDetailDTO.ID and SaleInvoiceSourceRelation.idsourcevouchertype in (select id from  SM_VoucherType where code in('SA03'))  and (SaleInvoice.VoucherState='189' OR SaleInvoice.VoucherState='231') ),0) as InvoiceQuantity,
                              {ReceiveAmount},
                              [SaleOrderDetailDTO].idunit as unitid,BaseUnit.name as unit,
                              SaleOrderDetailDTO.quantity as quantity,SaleOrderDetailDTO.origtaxPrice as taxprice,
                              SaleOrderDetailDTO.origtaxAmount as taxamount,SaleOrderDetailDTO.IsPresent as IsPresent,SaleOrderDetailDTO.IsClose as IsClose,[SaleOrder].Ts as SaleOrderTs
                              ,[SaleOrderDetailDTO].Ts as SaleOrderDetailTs,[SaleOrderDetailDTO].IsPromotionPresent,[SaleOrderDetailDTO].PriceStrategyTypeId,[SaleOrderDetailDTO].PromotionSingleVoucherID         
                              ,SaleOrderDetailDTO.freeItem0,SaleOrderDetailDTO.freeItem1,SaleOrderDetailDTO.freeItem2,
				              SaleOrderDetailDTO.freeItem3,SaleOrderDetailDTO.freeItem4,
				              SaleOrderDetailDTO.freeItem5,SaleOrderDetailDTO.freeItem6,
				              SaleOrderDetailDTO.freeItem7,SaleOrderDetailDTO.freeItem8,
				              SaleOrderDetailDTO.freeItem9,SaleOrderDetailDTO.detailmemo  
 " + SCMUserDefineField.GetUserDefineFields("SaleOrder", "SaleOrderDetailDTO", "SaleOrderDetailDTO", ".", UserDefineFieldsEnum.ALL) + @"       
                          FROM [SA_SaleOrder_b] [SaleOrderDetailDTO]
                          LEFT OUTER JOIN [SA_SaleOrder] [SaleOrder] on [SaleOrderDetailDTO].idSaleOrderDTO=[SaleOrder].id
                          LEFT OUTER JOIN [AA_Partner] [SaleOrder.Customer] on [SaleOrder].idcustomer=[SaleOrder.Customer].id
                          LEFT OUTER JOIN [AA_Person] [SaleOrder.Clerk] on [SaleOrder].idClerk=[SaleOrder.Clerk].id
                          LEFT OUTER JOIN [AA_Currency] [SaleOrder.Currency] on [SaleOrder].idcurrency=[SaleOrder.Currency].id
                          LEFT OUTER JOIN [AA_Inventory] [Inventory] on [SaleOrderDetailDTO].idinventory=[Inventory].id
                          LEFT OUTER JOIN (select * from eap_EnumItem where idEnum='32') [Brand] on [Inventory].productInfo=[Brand].id
                          LEFT OUTER JOIN [AA_Unit] [BaseUnit] on [Inventory].idUnit=[BaseUnit].id
                          WHERE SaleOrderDetailDTO.ID IN (
                                select distinct [SaleOrderDetailDTO].id
                                from [SA_SaleOrder_b] [SaleOrderDetailDTO]
                                LEFT OUTER JOIN [SA_SaleOrder] [SaleOrder] on [SaleOrderDetailDTO].idSaleOrderDTO=[SaleOrder].id
                                where [SaleOrder].ID='{idSaleOrderDTO}'  {authWhere}   AND [SaleOrder].VoucherState<>'181' AND 1=1
                                ) 
                          GROUP BY SaleOrderDetailDTO.id,[SaleOrderDetailDTO].idSaleorderdto ,SaleOrder.VoucherState,saleorder.idcustomer,Inventory.id,Inventory.Code,Inventory.Name,
                                [SaleOrderDetailDTO].idunit,BaseUnit.name ,
                                SaleOrderDetailDTO.quantity, SaleOrderDetailDTO.origtaxPrice ,SaleOrderDetailDTO.origtaxAmount
                                ,SaleOrderDetailDTO.IsPresent,SaleOrderDetailDTO.IsClose,[SaleOrderDetailDTO].Ts,[SaleOrder].Ts,[SaleOrderDetailDTO].IsPromotionPresent,[SaleOrderDetailDTO].PriceStrategyTypeId,[SaleOrderDetailDTO].PromotionSingleVoucherID,
                                SaleOrderDetailDTO.freeItem0,
                                SaleOrderDetailDTO.freeItem1,SaleOrderDetailDTO.freeItem2,
                                SaleOrderDetailDTO.freeItem3,SaleOrderDetailDTO.freeItem4,
                                SaleOrderDetailDTO.freeItem5,SaleOrderDetailDTO.freeItem6,
                                SaleOrderDetailDTO.freeItem7,SaleOrderDetailDTO.freeItem8,
                                SaleOrderDetailDTO.freeItem9,SaleOrderDetailDTO.detailmemo
 " + SCMUserDefineField.GetUserDefineFields("SaleOrder", "SaleOrderDetailDTO", "SaleOrderDetailDTO", ".", UserDefineFieldsEnum.ALL) + @"
                          ) as a left join AA_Inventory inventory on inventory.id=a.inventoryid
                      GROUP BY InventoryID,InventoryCode,InventoryName,IsLaborCost, quantity, taxprice, taxamount,unitid,unit,IsPresent, IsClose,specification,SaleOrderDetailTs,IsPromotionPresent,PriceStrategyTypeId,PromotionSingleVoucherID
                              ,freeItem0,freeItem1,freeItem2,freeItem3,freeItem4,freeItem5,freeItem6,freeItem7,freeItem8,freeItem9,detailmemo" + SCMUserDefineField.GetUserDefineFields("SaleOrder", "SaleOrderDetailDTO", "a", ".", UserDefineFieldsEnum.ALL);
        
            // Six row-rights placeholders, covering department, clerk, maker, inventory, project
            // and customer, are ANDed into the inner id filter, so a line survives only if it
            // passes all of them.
            var authSql = @" and {SaleOrder.iddepartment_DepartmentDTO} and {SaleOrder.idclerk_PersonDTO}
                              
                                and {SaleOrder.makerid_userdto} 
                                and {SaleOrderDetailDTO.idinventory_InventoryDTO}
                                and {SaleOrderDetailDTO.idproject_ProjectDTO}
                             
                                and {SaleOrder.idCustomer_PartnerDTO} ";
            authSql = GetPlaceHolderRightSql(authSql, ctx.UserID);
            // The workflow flag picks whether out-stock repeats the delivery sum or comes from
            // stock records; the id then fills the inner WHERE. ReceiveAmount becomes a correlated
            // subquery and authWhere receives the already-resolved rights text.
            sql = sql.Replace("{SAWorkflow}", SASqlHelper.IsSAWorkFlow().ToString()).Replace("{idSaleOrderDTO}", saleOrderId.ToString());
            sql = sql.Replace("{ReceiveAmount}", FormatForSalePay());
            sql = sql.Replace("{authWhere}", authSql);
            return DBSessionFactory.getUserCtrlTranSession().findTable(sql);
        }

        #region 收款金额沿用发货单的金额
        /// <summary>
        /// Format要收款
        /// </summary>
        /// <returns></returns>
        private string FormatForSalePay()
        {
            // Builds a correlated subquery, aliased ReceiveAmount, that sums OrigCurrentAmount of
            // receipt lines tied to the delivery lines of the enclosing [SaleOrderDetailDTO] row.
            // It is only valid inside a query that defines that alias.
            ISaleOptionService SOS = ServiceFactory.getService() as ISaleOptionService;
            string sql = @" (select sum(isnull(ArapReceivePaymentDetailDTO.OrigCurrentAmount,0)) from  [SA_SaleDelivery_b] [SaleDeliveryDetailDTO]
                             LEFT OUTER JOIN [ARAP_ReceivePayment_b] [ArapReceivePaymentDetailDTO] ON SaleDeliveryDetailDTO.id=ArapReceivePaymentDetailDTO.voucherdetailid and ArapReceivePaymentDetailDTO.idvouchertype={vouchertype}
                             LEFT OUTER JOIN [ARAP_ReceivePayment] [ArapReceivePayment] on [ArapReceivePaymentDetailDTO].idArapReceivePaymentDTO=[ArapReceivePayment].id

                              LEFT OUTER JOIN [SA_SaleDelivery] [SA_SaleDeliveryDTO] ON [SA_SaleDeliveryDTO].id=[SaleDeliveryDetailDTO].idSaleDeliveryDTO   

                             LEFT OUTER JOIN [AA_Inventory] [Inventory] ON [Inventory].id=[SaleDeliveryDetailDTO].idInventory
                             LEFT OUTER JOIN [AA_Unit] [BaseUnit] ON [BaseUnit].id=[SaleDeliveryDetailDTO].idBaseUnit
                             LEFT OUTER JOIN [AA_Partner] [ArapReceivePayment.Partner] on [ArapReceivePayment].idpartner=[ArapReceivePayment.Partner].id
                             where SaleDeliveryDetailDTO.saleOrderDetailId=[SaleOrderDetailDTO].id  ) as ReceiveAmount";
            // When amounts do not follow deliveries, every delivery table, alias and header key is
            // switched to its invoice counterpart and the voucher type becomes 20; the
            // saleOrderDetailId join column stays the same.
            if (!SOS.IsAmountBySaleDelivery())
            {
                sql = sql.Replace("SA_SaleDelivery_b", "SA_SaleInvoice_b");
                // Replacing "SA_SaleDelivery" also rewrites the [SA_SaleDeliveryDTO] alias in both
                // places it appears, so the alias stays consistent.
                sql = sql.Replace("SA_SaleDelivery", "SA_SaleInvoice");
                sql = sql.Replace("idSaleDeliveryDTO", "idSaleInvoiceDTO");
                sql = sql.Replace("{vouchertype}", "20");
            }
            // In the invoice case {vouchertype} is already gone, so this replace finds nothing; in
            // the delivery case it inserts 104.
            sql = sql.Replace("{vouchertype}", "104");
            return sql; 
        }
        #endregion

        /// <summary>
        /// 在线预约创建销售订单
        /// </summary>
        /// <param name="Param">json格式</param>
        /// <returns></returns>
        public CreatSaleOrderByReturnEntity CreateYYSaleOrder(string Param)
        {
            // Deserializes the JSON text into a SaleOrderDTO with AjaxPro and hands it to
            // MBSaleOrderForCreate; text that does not produce a SaleOrderDTO reaches
            // CreateSaleOrderYY as null.
            var dto = AjaxPro.JavaScriptDeserializer.DeserializeFromJson(Param, typeof(SaleOrderDTO)) as SaleOrderDTO;
            MBSaleOrderForCreate forCreate = new MBSaleOrderForCreate();
            return forCreate.CreateSaleOrderYY(dto);
        }
        /// <summary>
        /// 流转 根据销售报价单转换到销售订单 一期采用的是表体流转，可以做多个报价单同步的
        /// </summary>
        /// <param name="voucherIds"></param>
        /// <param name="fromVoucherType"></param>
        /// <param name="toVoucherType"></param>
        /// <param name="idinvoiceType"></param>
        /// <param name="nameinvoiceType"></param>
        /// <returns></returns>
        public SaleOrderDTO CirculationYYSaleOrderInfo(List<string> voucherIds, string fromVoucherType, string toVoucherType, string idinvoiceType, string nameinvoiceType, string IdCurrency)
        {
            // An empty or null id list throws before any query runs.
            if (voucherIds == null || voucherIds.Count <= 0)
            {
                throw new Exception("请选择单据");
            }
            // Joins the ids with commas for the SQL IN lists; ["12", "15"] gives "12,15".
            string ids = voucherIds.Aggregate((a, b) => $"{a},{b}");
            ServiceFactory.getService();
            SaleOrderDTO saleOrderDTO = null;

            saleOrderDTO = GetSaleOrderDTOFromSaleQuotations(ids, IdCurrency);
            // The converted lines lose their back link to the header, as RemoveHeadRef does for
            // loaded orders.
            if (!(saleOrderDTO is null) && !(saleOrderDTO.SaleOrderDetails is null) && saleOrderDTO.SaleOrderDetails.Count > 0)
            {
                foreach (var detailDTO in saleOrderDTO.SaleOrderDetails)
                {
                    detailDTO.SaleOrder = null;
                }
            }
            return saleOrderDTO;
        }
        /// <summary>
        /// 流转表头
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        public SaleOrderDTO GetSaleOrderDTOFromSaleQuotations(string ids, string IdCurrency)
        {
            // Ids are placed straight into SQL IN lists, so only digits, commas, single quotes and
            // spaces are accepted; any other character throws.
            if (!string.IsNullOrEmpty(ids) && !Regex.IsMatch(ids, "^[0-9,' ]*$"))
            {
                throw new Exception("当前单据不满足生单条件");
            }

            #region 判断客户是否一样
            // All quotations must share one customer; a missing customer counts as '', so mixing
            // one quotation with a customer and one without gives two distinct values and throws.
            string sql = $"select distinct isnull(idcustomer,'') from SA_SaleQuotation where id in ({ids})";
            if (DBSessionFactory.getDBSession().findTable(sql).DataTable.Rows.Count > 1)
            {
                throw new Exception("客户不唯一");
            }
            #endregion

            // The filter keeps effective quotations, optionally of one currency (with quotes
            // doubled), and those without a member or whose member is valid on the login date and
            // in state "1636". Because SQL AND binds tighter than OR, the member condition reads
            // "no member OR (not expired AND started AND state 1636)".
            var where = new StringBuilder();
            where.Append("  SaleQuotation.VoucherState=" + VoucherState.Effective.Id);
            if (!string.IsNullOrEmpty(IdCurrency))
            {
                where.Append(" and SaleQuotation.idcurrency = '" + IdCurrency.Replace("'", "''") + "'");
            }
            where.Append($@" and( SaleQuotation.IdMember IS NULL OR ([SaleQuotation.Member].expirationdate is null or [SaleQuotation.Member].expirationdate>={TPDateTime.ToSQL(SCMDate.GetLoginDate())}) and ([SaleQuotation.Member].effectivedate is null or [SaleQuotation.Member].effectivedate<={TPDateTime.ToSQL(SCMDate.GetLoginDate())})
                                                         and [SaleQuotation.Member].memberstate='1636')");
            where.Append($" and SaleQuotation.id in ({ids})");
           
            OqlCommand oql = new OqlCommand();
            // Detail-level voucher rights for "SA"/"SA01" are merged into the filter, and only
            // detail ids are selected; the convertor loads the full lines from these ids.
            var hashSql = SCMAuthBP.GetVoucherDetailAuthSql(where.ToString(), "SA", "SA01");
            oql.WhereOql = " 1=1 and " + hashSql;
            oql.SelectOql = "SaleQuotationDetailDTO.ID";
            var persister = new NewDTOPersister();
            UFTable table = persister.SearchTable(new SaleQuotationDetailDTO(), oql);
            // When no line passes the filter or the rights, the same "does not meet conditions"
            // exception is thrown as for bad ids.
            if (table == null || table.DataTable == null || table.DataTable.Rows.Count == 0) throw new Exception("当前单据不满足生单条件");
            IList<object> ids2 = new List<object>();
            foreach (DataRow row in table.DataTable.Rows)
            {
                ids2.Add(row["ID"].ToString());
            }
            ISaleOrderConvertor convertor = SaleOrderConvertorFactory.GetInstance(VoucherType.SaleQuotation);

            var dto = new SaleOrderDTO();
             // The voucher date is set to today before conversion so the convertor sees it; the
             // header warehouse is cleared afterwards, so lines are not tied to one header
             // warehouse.
             dto.VoucherDate = DateTime.Now.Date;
            dto = convertor.ConvertFromDetail(dto, ids2) as SaleOrderDTO;
            dto.Warehouse = null;

            return dto;
        }

        /// <summary>
        /// 设置行仓库和存货仓位
        /// </summary>
        /// <param name="saleOrderDetail"></param>
        public void SetWarehouseAndInvLocation(SaleOrderDetailDTO saleOrderDetail, bool hasSaleOut, Dictionary<string, string> barInfo)
        {
            IHoldRowAuthService service = ServiceFactory.getService() as IHoldRowAuthService;
            #region 仓库
            // Acts only when the line has no warehouse yet. The header warehouse comes first.
            // Otherwise the item's default warehouse is used, but only when it is not disabled and
            // the current user has row rights on it; failing both, the line stays without a
            // warehouse.
            if (saleOrderDetail.Idwarehouse == null)
            {
                if (saleOrderDetail.SaleOrder != null && saleOrderDetail.SaleOrder.Warehouse != null)
                {
                    saleOrderDetail.Warehouse = saleOrderDetail.SaleOrder.Warehouse;
                    saleOrderDetail.Idwarehouse = saleOrderDetail.SaleOrder.Idwarehouse;
                }
                else if (saleOrderDetail.Inventory != null && saleOrderDetail.Inventory.Warehouse != null && !saleOrderDetail.Inventory.Warehouse.Disabled && service.IsHasRowObjectAuth(SCMSystem.GetUserID().ToString(), "WarehouseDTO", saleOrderDetail.Inventory.Idwarehouse.ToString()))
                {
                    saleOrderDetail.Warehouse = saleOrderDetail.Inventory.Warehouse;
                    saleOrderDetail.Idwarehouse = saleOrderDetail.Inventory.Idwarehouse;
                }
            }
            #endregion
        }
    }
}
