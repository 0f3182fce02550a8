using System;
using System.Linq;
using System.Collections.Generic;
using Ufida.T.SA.DTO;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO.Credit;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DataStruct.Entity;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.Base.LM;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.UA.SA;
using Ufida.T.SA.BP.Credit;

namespace Ufida.T.SA.BP
{
    public partial class SaleDeliveryBP
    {
        public override void Update(SaleDeliveryDTO saleDeliveryDTO)
        {
            //物流状态为“已签收/取消退货”时，不能修改线路/车辆/司机
            if (SCMTransportDistributionHelper.CannotChangeRouteCarDriver(saleDeliveryDTO.GetDynamicFieldValue("__old_dto__") as SaleDeliveryDTO, saleDeliveryDTO))
            {
                throw new Exception("物流状态为【已签收/取消退货/已返仓】时销货单不能修改【线路/车辆/送货人】！");
            }

            CreditOccupancyBP creditOccupancyBP = new CreditOccupancyBP();
            var hasRecordCredit = saleDeliveryDTO.HasRecordCredit;
            var creditOccupancyList = new List<CreditOccupancyDTO>();
            #region 验证
            var daValidate = new SaleDeliveryValidate();
            daValidate.CheckSaleDispatchVoucherGenDoc(saleDeliveryDTO, "update");
            this.CheckHadSaleDeliveryFromSaleDispatch(saleDeliveryDTO, "update");
            //先进先出中，检查收货仓是否在适用组织下
            SCMCollaborate.CheckReceiveWarehouseOrgan(saleDeliveryDTO.ReceiveWarehouse?.IdmarketingOrgan, saleDeliveryDTO.Customer?.IdPmarketingOrgan);
            EnumItem operationType;

            #endregion
            #region 修改
            // When IsChanged is present, only Modify runs and the method returns. Credit, stock,
            // source write-back and bookkeeping are all skipped. An event-publish failure is only
            // logged, so it does not undo the modify.
            if (saleDeliveryDTO.GetFieldValue("IsChanged") != null)
            {
                Modify(saleDeliveryDTO);
                try
                {
                    var serviceProvider = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.MessageCenter.Interface.IEventBusService;
                    serviceProvider.PublishEvent("SA04", Ufida.T.EAP.MessageCenter.DTO.EventTypeEnum.Update, saleDeliveryDTO);
                }
                catch (Exception ex)
                {
                    log.Error("调用消息中心发布领域事件报错！" + ex.Message + " " + ex.StackTrace);
                }
                return;
            }
            // The order detail snapshot is taken before anything is saved. UpdateStockQuantity at
            // 513 works from this snapshot.
            B2BGetExecuteQuantityBySaleDelivery order = new B2BGetExecuteQuantityBySaleDelivery(saleDeliveryDTO.ID);
            order.GetOrderDetailList();
            SaleDeliveryDTO saleDeliveryOldDTO = null;
            //验证通过后,获取修改前的数据,以便后续使用
            saleDeliveryOldDTO = saleDeliveryDTO.GetDynamicFieldValue("__old_dto__") as SaleDeliveryDTO;
            saleDeliveryOldDTO = GetOldDTO(saleDeliveryDTO, saleDeliveryOldDTO);
            
            saleDeliveryDTO.IsCancel = VoucherSettleState.NoSettle;//默认没有核销;

            var fromMB = false;
            // CallFromMB must hold a bool when it is present, or the cast throws.
            if (null != saleDeliveryDTO.GetFieldValue("CallFromMB") && (bool)saleDeliveryDTO.GetFieldValue("CallFromMB"))
            {
                //如果是掌柜请求的，则质保期返利不用跳过（掌柜不上传质保期返利）
                fromMB = true;
            }
            // Computed once, before anything is saved. Every later audit-dependent branch uses
            // this value.
            var hadAudited = HasAudit(saleDeliveryDTO);

            //调用公用方法，给立即销售 属性赋值
            SetIsAutoGenerateSaleOut(saleDeliveryDTO, saleDeliveryOldDTO, false);

            #region 效期控制验证
            if (saleDeliveryDTO.IsAutoGenerateSaleOut && !hadAudited)
            {
                foreach (SaleDeliveryDetailDTO saleDeliveryDetail in saleDeliveryDTO.SaleDeliveryDetails)
                {
                    OffEffectiveValidate(saleDeliveryDetail, "Update");
                }
            }
            #endregion

            //需要进行销售审核工作流
            saleDeliveryOldDTO.SetDynamicFieldValue(SCMEnum.IsNeedAudit, hadAudited);
            // Credit is handled in three steps that must stay in this order. First the old audited
            // document's occupancy is reversed as UnAudit. The Edit variance is added at 384, and
            // the Audit re-apply at 454. All of them collect into creditOccupancyList, which is
            // saved once at 462.
            if (hasRecordCredit & hadAudited)
            {
                operationType = SCMEnum.GetEnumValue("OperationType", "UnAudit");
                creditOccupancyBP.CalcVariance(saleDeliveryOldDTO, null, operationType, creditOccupancyList, CreditCalcOpportunity.Complete, false);
            }

            // The creation time is always taken from the stored document, so an update cannot
            // change it.
            saleDeliveryDTO.CreatedTime = saleDeliveryOldDTO.CreatedTime;

            //单据保存前，进行赋值，供分批次用
            saleDeliveryDTO.SetDynamicFieldValue("FromBatch", null);
            foreach (SaleDeliveryDetailDTO saleDeliveryDetailDTO in saleDeliveryDTO.SaleDeliveryDetails)
            {
                saleDeliveryDetailDTO.SetDynamicFieldValue("FromBatch", null);
            }

            //缩短事务，避免锁时间太长
            this.SyncReferenceProperty(true, new SaleDeliveryDTO[] { saleDeliveryDTO, saleDeliveryOldDTO });
            if (isAmountBySaleDelivery)
            {
                this.CreateThisBalanceIntegral(saleDeliveryDTO);
            }
            SaleDeliveryUnAccountedWarehouse.Valid(saleDeliveryDTO);
            SaleDeliveryUnAccountedWarehouse.DisposeCostField(saleDeliveryDTO);
            base.Update(saleDeliveryDTO);
            this.GetPreReceiveList(saleDeliveryDTO);
            #region 保存销售出库单主表
            base.Be.SetFreeItemMustInput(saleDeliveryDTO);
            VoucherTypeDTO vtInfo = saleDeliveryDTO.SourceVoucherType;
            // Falls back to the stored document's source type. This value is used to create the
            // write-back holders at 161, 435 and 439.
            if (vtInfo == null)
            {
                vtInfo = saleDeliveryOldDTO.SourceVoucherType;
            }
            foreach (var item in saleDeliveryDTO.SaleDeliveryDetails)
            {
                if (!string.IsNullOrEmpty(item.InventoryLocation))
                {
                    if (item.InventoryLocations == null || item.InventoryLocations.Count == 0)
                    {
                        // The message shows Code plus one, for example Code "3" gives "4". If Code
                        // is not an integer, rowNumber stays 0 and the message shows "1".
                        int rowNumber = 0;
                        int.TryParse(item.Code, out rowNumber);
                        throw new EAP.ErrorInfo.BusinessException("SA09075", (rowNumber + 1).ToString());
                    }
                }
            }
            IUpdateBack<SaleDeliveryDTO> save = null;
            // updateOldDTO holds the same line objects as saleDeliveryDTO. The
            // RefundDifferenceFlag default at 141 and the status changes later therefore also
            // change the lines of saleDeliveryDTO.
            SaleDeliveryDTO updateOldDTO = saleDeliveryDTO.CloneHead();
            foreach (var item in saleDeliveryDTO.SaleDeliveryDetails)
            {
                updateOldDTO.SaleDeliveryDetails.Add(item);
            }
            updateOldDTO.SaleDeliveryDetails.ForEach(a =>
            {
                if (a.RefundDifferenceFlag == null)
                {
                    a.RefundDifferenceFlag = RefundDifferenceFlag.Normal;
                }
            });
            // Lines with no source voucher type fall into one group keyed by the empty string. The
            // grouping is buffered when the loop starts, so reassigning
            // updateOldDTO.SaleDeliveryDetails inside the loop does not disturb it.
            var TwoDic = from p in updateOldDTO.SaleDeliveryDetails
                         group p by (p.IdsourceVoucherType == null ? string.Empty : p.IdsourceVoucherType.ToString())
                         into litApps
                         select litApps;
            // The details are refilled group by group below. Afterwards the lines are ordered by
            // source voucher type rather than by their input order.
            saleDeliveryDTO.SaleDeliveryDetails.Clear();

            foreach (IGrouping<string, SaleDeliveryDetailDTO> sale in TwoDic)
            {
                List<SaleDeliveryDetailDTO> lstinfo = sale.ToList();
                updateOldDTO.SaleDeliveryDetails = lstinfo;
                updateOldDTO.IdsourceVoucherType = lstinfo[0].IdsourceVoucherType;
                updateOldDTO.SourceVoucherCode = lstinfo[0].SourceVoucherCode;
                updateOldDTO.SourceVoucherType = lstinfo[0].SourceVoucherType;
                // A group without a source voucher type is put back unchanged, with no source
                // relation set.
                if (updateOldDTO.SourceVoucherType != null)
                {
                    save = UpdateBackBySaleDeliveryHolderFactory.Instance.Create(vtInfo, updateOldDTO);
                    save.UpdateSetSourceRelation(updateOldDTO, saleDeliveryOldDTO);
                }
                foreach (var item in updateOldDTO.SaleDeliveryDetails)
                {
                    saleDeliveryDTO.SaleDeliveryDetails.Add(item);
                }
            }
            if (saleDeliveryDTO.GetFromPDADy()) { saleDeliveryOldDTO.SetFromPDAgDy(); }

            this.ValidateUpdate(saleDeliveryOldDTO);
            if (SCMOption.IsLMEnable && saleDeliveryDTO.GetFromPDADy() && SCMLMDelivery.IsVoucherInfoDiffFromDeliveryInfo(saleDeliveryDTO))
            {
                throw new EAP.ErrorInfo.BusinessException("SA31005");
            }
            // Runs against the stored document before any stock step below. The later stock step
            // then depends on whether immediate sale-out changed.
            this.QuantityCurrentStock(null, saleDeliveryOldDTO, "BeforeUpdate");
            if (!hadAudited)
            {
                if (saleDeliveryDTO.GetFieldValue("IsChanged") == null || saleDeliveryDTO.GetFieldValue("IsChanged").ToString().ToLower().Equals("false"))
                {
                    if (saleDeliveryDTO.IdCollaborateDownDraftVoucher != null)
                    {
                        //如果是协同下游生成，保存时删除源草稿
                        this.DeleteDraft(saleDeliveryDTO);
                    }
                }
            }
            // The draft dispatch is deleted only when there is no audit process and the sale-out
            // is automatic. The head must also still be un-stock-out, compared by Id text.
            if (!base.HasAuditProcess && saleDeliveryDTO.IsSaleOut != null && saleDeliveryDTO.IsAutoSaleOut && saleDeliveryDTO.IsSaleOut.Id.ToString()
                == VoucherOutStockState.UnStockOut.Id.ToString())
            {
                (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.ST.Interface.ISaleDispatch).DeleteDraftBySourceVoucher(saleDeliveryDTO);
            }
            // At the end of this branch IsAutoGenerateSaleOut is false and outType is
            // "nonautosaleout". So the block at 465 is skipped and the send-out book at 502 runs
            // instead. Lines already stock-outed go back to UnStockOut with both sale-out
            // quantities set to 0.
            if (!base.HasAuditProcess && fromMB && saleDeliveryOldDTO.IsAutoGenerateSaleOut && !base.BusinessContext.AccountInfo.HasSAProcessMerge)
            {
                UpdateAuditedDate(saleDeliveryDTO);
                var spapService = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.ST.Interface.ISaleDispatch;
                saleDeliveryDTO.SetDynamicFieldValue("outType", "");
                saleDeliveryDTO.IsAutoGenerateSaleOut = true;
                bool isOldvtInfo = false;

                if (saleDeliveryDTO.SourceVoucherType != null)
                {
                    if (saleDeliveryDTO.SourceVoucherType.Code == EAP.DataStruct.Entity.BusinessVoucherTypeEnum.ST.SaleDispatchVoucher ||
                        saleDeliveryDTO.SourceVoucherType.Code == EAP.DataStruct.Entity.BusinessVoucherTypeEnum.ST.PeriodStartSaleDispatchVoucher)
                    {
                        isOldvtInfo = true;
                    }
                }
                // The automatic sale-out is deleted only when the source is not a sale dispatch
                // voucher or a period-start sale dispatch voucher.
                if (!isOldvtInfo)
                {
                    spapService.AutoDelete(saleDeliveryOldDTO);
                }
                foreach (var item in saleDeliveryDTO.SaleDeliveryDetails)
                {
                    if (item.IsSaleOut != null && item.IsSaleOut.Id.ToString().Equals(VoucherOutStockState.StockOuted.Id.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        item.IsSaleOut = VoucherOutStockState.UnStockOut;
                        item.SaleOutQuantity = 0;
                        item.SaleOutQuantity2 = 0;
                    }
                }
                saleDeliveryDTO.SaleDeliveryDetails = saleDeliveryDTO.SaleDeliveryDetails;
                saleDeliveryDTO.SetDynamicFieldValue("outType", "nonautosaleout");
                saleDeliveryDTO.IsAutoGenerateSaleOut = false;
            }
            SetDefaultSaleInvoiceMediaValue(saleDeliveryDTO);
            #region 新手模式, 不发货可修改 的情况, 可以看到期初的销售发货单 并进行修改
            if (saleDeliveryDTO.IsBeforeSystemInuse && !hadAudited && SCMOption.NoDispatchSaleDelivery == 1)
            {
                for (int i = 0; i < saleDeliveryDTO.SaleDeliveryDetails.Count; i++)
                {
                    SaleDeliveryDetailDTO saleDeliveryDetailDTO = saleDeliveryDTO.SaleDeliveryDetails[i];
                    saleDeliveryDetailDTO.VirtualBaseQuantity = saleDeliveryDetailDTO.BaseQuantity;
                    saleDeliveryDetailDTO.VirtualBaseAmount = saleDeliveryDetailDTO.VirtualBaseQuantity * saleDeliveryDetailDTO.CostPrice;
                    saleDeliveryDTO.SaleDeliveryDetails[i] = saleDeliveryDetailDTO;
                }
            }
            #endregion
            this.SaleConcurrencyControl(saleDeliveryDTO);
            this.SetCPMCopartnerInfo(saleDeliveryDTO);
            #region 自动生成发头处理
            var bz = new SaleIOUBP();
            bz.ClearSaleIOU(saleDeliveryDTO);
            #endregion

            ValidMarketingOrgan(saleDeliveryDTO);

            #region 物流信息 有变化时 要 修改
            // Logistics data is reset only when the stored lines were not all labor cost or refund
            // difference, but now are, and the document is unaudited.
            if (CheckDistributionToTMS(saleDeliveryDTO, saleDeliveryOldDTO))
            {
                // 全是劳务费时要清空物流信息
                // 判断物流状态不为未派车，且之前销售出库单为全是劳务费则清空物流信息
                bool isOldLaborCost = this.IsALLLaborCostOrRefundDifference(saleDeliveryOldDTO.SaleDeliveryDetails);
                bool isLaborCost = this.IsALLLaborCostOrRefundDifference(saleDeliveryDTO.SaleDeliveryDetails);
                if (!isOldLaborCost && isLaborCost && !hadAudited)
                {
                    saleDeliveryDTO.LogisticsStatus = SCMEnum.LogisticsStatus.UnShip;
                    saleDeliveryDTO.CarDispatcher = null;
                    saleDeliveryDTO.IdCarDispatcher = null;
                    saleDeliveryDTO.DispatchTime = null;
                    saleDeliveryDTO.EntruckingTime = null;
                }

                //物流司机车辆信息置空
                if (saleDeliveryDTO.ChangedProperty.Contains("driversname") && saleDeliveryDTO.MultiDrivers != null)
                {
                    saleDeliveryDTO.MultiDrivers.ForEach(item =>
                    {
                        item.IdTransDriver = null;
                    });
                }
                if (saleDeliveryDTO.ChangedProperty.Contains("vehiclesname") && saleDeliveryDTO.MultiDrivers != null)
                {
                    saleDeliveryDTO.MultiDrivers.ForEach(item =>
                    {
                        item.IdTransVehicle = null;
                    });
                }

                (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.LM.Interface.ITransportDistribution).Update(saleDeliveryOldDTO, saleDeliveryDTO);
            }

            // 冲录单的发运时间、装车时间、送到时间、返仓时间、物流状态、派车人置空
            if (saleDeliveryDTO.IsCounteractDelivery)
            {
                saleDeliveryDTO.DispatchTime = null;
                saleDeliveryDTO.EntruckingTime = null;
                saleDeliveryDTO.DeliveryTime = null;
                saleDeliveryDTO.BackToWarehouseTime = null;
                saleDeliveryDTO.LogisticsStatus = SCMEnum.LogisticsStatus.StatusEmpty;
                saleDeliveryDTO.CarDispatcher = null;
            }
            #endregion

            //单规格核查赋值
            if (!string.IsNullOrEmpty(EAP.DataStruct.Context.TPContext.Current.User.AccountNum) && EAP.DataStruct.Context.TPContext.Current.User.AccountNum == "60035")
            {
                foreach (SaleDeliveryDetailDTO saleDeliveryDetailDTO in saleDeliveryDTO.SaleDeliveryDetails)
                {
                    CheckSingleUnitQuantity(saleDeliveryDetailDTO);
                }
            }

            this.Be.Update(saleDeliveryDTO);
            var snService = (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.ST.Interface.ISerialNumber);
            //序列号处理
            snService.DoSN(saleDeliveryDTO);

            var BoxBarCodeService = (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.ST.Interface.IBoxBarCodeRecord);
            //箱码处理
            BoxBarCodeService.DoBoxBarCodeRecord(saleDeliveryDTO);
            SCMVoucherCode.SetVoucherCodeForUpdate("SA04", saleDeliveryDTO);
            #endregion
            //业务员必控验证，包括订单、预收款、签单
            (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.SCM.Interface.IScmCommonService).MustOrderByPreReceivePaymentValidate(saleDeliveryDTO, (saleDeliveryDTO.SaleDeliveryPreReceives.Count > 0));

            PriceAmountUtil.ValidateQuantityPriceAmount<SaleDeliveryDetailDTO>(saleDeliveryDTO, BusinessVoucherTypeEnum.SA.SaleDelivery, saleDeliveryDTO.SaleDeliveryDetails, saleDeliveryOldDTO.SaleDeliveryDetails);
            if (SCMOption.GetBoolAccValue("SA", "IsValidateOrigPrice"))
            {
                PriceAmountUtil.ValidateOrigPriceAmount<SaleDeliveryDetailDTO>(saleDeliveryDTO, BusinessVoucherTypeEnum.SA.SaleDelivery, saleDeliveryDTO.SaleDeliveryDetails, saleDeliveryOldDTO.SaleDeliveryDetails);
                if (SCMOption.GetBoolAccValue("SA", "IsValidateUserdefdecm"))
                {
                    var v = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.Interface.IVoucherService;
                    var vinfo = v.getVoucherInfo("SaleDelivery");
                    string fieldname = "";
                    // Takes the first SaleDeliveryDetails column whose name contains
                    // "priuserdefdecm" and whose expression uses OrigPrice. The break only ends
                    // the inner loop. If no column matches, the user-defined amount check is
                    // skipped.
                    foreach (EAP.SystemObject.TableInfo table in vinfo.Tables)
                    {
                        if (table.Name == "SaleDeliveryDetails")
                        {
                            foreach (EAP.SystemObject.TableColumnInfo column in table.Columns)
                            {
                                if (column.Name.IndexOf("priuserdefdecm") >= 0 && column.Expression.IndexOf("OrigPrice") >= 0)
                                {
                                    fieldname = column.Name;
                                    break;
                                }
                            }
                        }
                    }
                    if (!string.IsNullOrEmpty(fieldname))
                    {
                        PriceAmountUtil.ValidateUserDefAmount<SaleDeliveryDetailDTO>(saleDeliveryDTO, BusinessVoucherTypeEnum.SA.SaleDelivery, saleDeliveryDTO.SaleDeliveryDetails, fieldname);
                    }
                }
            }

            #region 效期控制验证
            // Runs again after the first check at 78. The mobile branch at 193 can change
            // IsAutoGenerateSaleOut in between, and lines may have been modified.
            if (saleDeliveryDTO.IsAutoGenerateSaleOut && !hadAudited)
            {
                foreach (SaleDeliveryDetailDTO saleDeliveryDetail in saleDeliveryDTO.SaleDeliveryDetails)
                {
                    OffEffectiveValidate(saleDeliveryDetail, "Update");
                }
            }
            #endregion

            #region 数量现存量&数量可用量控制
            //单据触发
            if (saleDeliveryOldDTO.IsAutoGenerateSaleOut == saleDeliveryDTO.IsAutoGenerateSaleOut)
            {
                this.QuantityCurrentStock(saleDeliveryOldDTO, saleDeliveryDTO, "Update");
            }
            else //修改的是立即销售
            {

                this.QuantityCurrentStock(null, saleDeliveryOldDTO, "Delete");

                this.QuantityCurrentStock(null, saleDeliveryDTO, "Create");
            }
            #endregion

            if (!saleDeliveryDTO.IsBeforeSystemInuse)
            {
                QuantityAvailableControl(saleDeliveryOldDTO, saleDeliveryDTO, hadAudited, saleDeliveryDTO.GetDynamicFieldValue("IsControl"), "Update");
            }

            if (isAmountBySaleDelivery && !saleDeliveryDTO.IsBeforeSystemInuse)
            {
                SaleControlBP saleCotroBp = new SaleControlBP();
                saleCotroBp.SetLastedPrice(saleDeliveryDTO, null);
            }

            operationType = SCMEnum.GetEnumValue("OperationType", "Edit");
            creditOccupancyBP.CalcVariance(saleDeliveryOldDTO, saleDeliveryDTO, operationType, creditOccupancyList, CreditCalcOpportunity.Complete, false);

            // Unlike the first grouping, lines without a source voucher type are left out here.
            // Those lines get no write-back at all.
            var details = from p in saleDeliveryDTO.SaleDeliveryDetails
                          where p.IdsourceVoucherType != null && !string.IsNullOrEmpty(p.IdsourceVoucherType.ToString())
                          group p by p.IdsourceVoucherType.ToString()
                    into sale
                          select sale;

            foreach (var sale in details)
            {
                List<SaleDeliveryDetailDTO> lstinfo = sale.ToList();
                updateOldDTO.SaleDeliveryDetails = lstinfo;
                updateOldDTO.IdsourceVoucherType = lstinfo[0].IdsourceVoucherType;
                updateOldDTO.SourceVoucherCode = lstinfo[0].SourceVoucherCode;
                updateOldDTO.SourceVoucherType = lstinfo[0].SourceVoucherType;
                List<string> dids = new List<string>();
                // Unchanged lines are marked Changed so that the write-back processes every line
                // of the group. dids collects the group's line IDs so that oldDto receives only
                // the matching stored lines.
                foreach (var item in updateOldDTO.SaleDeliveryDetails)
                {
                    if (item.Status == DTOStatus.Unchanged)
                    {
                        item.Status = DTOStatus.Changed;
                    }
                    dids.Add(item.ID.ToString());
                }
                SaleDeliveryDTO oldDto = saleDeliveryOldDTO.CloneHead();
                IList<SaleDeliveryDetailDTO> olddetails = new List<SaleDeliveryDetailDTO>();
                foreach (var item in saleDeliveryOldDTO.SaleDeliveryDetails)
                {
                    if (dids.Contains(item.ID.ToString()))
                    {
                        olddetails.Add(item);
                    }
                }
                oldDto.SaleDeliveryDetails = olddetails;
                save = UpdateBackBySaleDeliveryHolderFactory.Instance.Create(updateOldDTO.SourceVoucherType, updateOldDTO);
                if (save != null)
                {
                    save.UpdateSetSourceRelation(updateOldDTO, saleDeliveryOldDTO);
                    // If the counteract flag changed, the old source relation is deleted and a new
                    // one is created instead of updated. "noupdate" is set on both old DTOs before
                    // the delete.
                    if (updateOldDTO.IsCounteractDelivery == saleDeliveryOldDTO.IsCounteractDelivery)
                    {
                        foreach (var item in updateOldDTO.SaleDeliveryDetails)
                        {
                            if (item.Status == DTOStatus.Unchanged)
                            {
                                item.Status = DTOStatus.Changed;
                            }
                        }
                        save.Update(updateOldDTO, oldDto);
                    }
                    else
                    {
                        save = UpdateBackBySaleDeliveryHolderFactory.Instance.Create(vtInfo, oldDto);
                        saleDeliveryOldDTO.SetDynamicFieldValue("noupdate", true);
                        oldDto.SetDynamicFieldValue("noupdate", true);
                        save.Delete(oldDto);
                        UpdateBackBySaleDeliveryHolderFactory.Instance.Create(vtInfo, updateOldDTO).Create(updateOldDTO);
                    }
                }
            }

            //以上为无关联下游更新来源逻辑---

            #region 冲录
            if (hasRecordCredit && hadAudited)
            {
                this.SetDynamicScmSourceDetailForSaleOrder(saleDeliveryDTO);
                List<SaleDeliveryDetailDTO> args = saleDeliveryDTO.SaleDeliveryDetails.ToList();
                // For the Audit calculation, deleted lines are dropped and HasRecordCredit is
                // cleared. Both are restored right after, so later steps still see every line and
                // the original flag.
                saleDeliveryDTO.SaleDeliveryDetails = saleDeliveryDTO.SaleDeliveryDetails.Where(item => item.Status != DTOStatus.Deleted).ToList();
                saleDeliveryDTO.HasRecordCredit = false;
                operationType = SCMEnum.GetEnumValue("OperationType", "Audit");
                creditOccupancyBP.CalcVariance(null, saleDeliveryDTO, operationType, creditOccupancyList, CreditCalcOpportunity.Complete, false);
                //把单据再改回来
                saleDeliveryDTO.HasRecordCredit = true;
                saleDeliveryDTO.SaleDeliveryDetails = args;
            }
            #endregion
            #region 保存信用额度 授信

            creditOccupancyBP.Save(creditOccupancyList, operationType);
            #endregion
            #region 个性化扩展
            if (saleDeliveryDTO.IsAutoGenerateSaleOut)
            {
                if (!hadAudited)
                {
                    this.DoAccountSendOutGoodsBook(saleDeliveryDTO, saleDeliveryOldDTO, false);
                }
                UpdateAuditedDate(saleDeliveryDTO);
                AutoGenerateSaleOutHolder.Execute(saleDeliveryDTO, saleDeliveryOldDTO, OperateType.Update);
            }
            if (!hadAudited && SCMOption.HasSAProcessMerge())
            {
                AuditFromAutoGenerationSaleDispatch(saleDeliveryDTO, true);
            }
            (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.CS.Interface.IExpenseVoucher.IExpenseVoucherForOuterService).UpdateRelation(saleDeliveryDTO);
            (Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.CS.Interface.IIncomeVoucher.IIncomeVoucherForOuterService).UpdateRelation(saleDeliveryDTO);
            // Member points are removed only when the stored document had a member and a balance
            // integral, and was not entered before system use.
            if (isAmountBySaleDelivery && !hadAudited && saleDeliveryOldDTO != null && saleDeliveryOldDTO.IdMember != null && saleDeliveryOldDTO.Member != null && !saleDeliveryOldDTO.IsBeforeSystemInuse)
            {
                if (saleDeliveryOldDTO.ThisBalanceIntegral != null)
                {
                    this.DeleteMemberIntergral(saleDeliveryOldDTO);
                }
            }
            #endregion
            SDBookKeepingHolder.BookKeeping(saleDeliveryDTO, OperateType.Update);
            AutoGenerateInvoiceHolder.Execute(saleDeliveryDTO, OperateType.Update);
            // Collaboration is updated only when the code changed and there is an upstream
            // collaborate voucher.
            if (!saleDeliveryDTO.Code.Equals(saleDeliveryOldDTO.Code) && saleDeliveryDTO.IdCollaborateUpVoucher != null)
            {
                this.UpdateCollaborate(saleDeliveryDTO);
            }
            //更新子箱包装
            this.UpdataBackPackBoxVoucher(saleDeliveryDTO, "Update");
            if (isAmountBySaleDelivery && !hadAudited)
            {
                // The stored DTO is fetched again before counting promotion use. From here on,
                // saleDeliveryOldDTO holds this value, and the calls at 504 and 511 use it.
                saleDeliveryOldDTO = saleDeliveryDTO.GetDynamicFieldValue("__old_dto__") as SaleDeliveryDTO;
                saleDeliveryOldDTO = GetOldDTO(saleDeliveryDTO, saleDeliveryOldDTO);
                PromotionHelper.UpdateUsePromotionTimes(saleDeliveryDTO, saleDeliveryOldDTO, "update", VoucherType.SaleDelivery.Code.ToString());
            }
            if (!hadAudited && !saleDeliveryDTO.IsAutoGenerateSaleOut)
            {
                this.DoAccountSendOutGoodsBook(saleDeliveryDTO, saleDeliveryOldDTO, false);
            }
            IWFAuditService wflow = (Ufida.T.EAP.Aop.ServiceFactory.getService() as IWFAuditService);
            // Workflow re-save happens only when this document already has a process in progress.
            if (wflow.ChecHasInProcess("SA04", saleDeliveryDTO.ID.ToString()))
            {
                wflow.WFReSave(saleDeliveryDTO, "SA04");
            }
            AbstactUpdateBackByNoSourceRelation.UpdateBackInventory(saleDeliveryOldDTO, saleDeliveryDTO, "Update");
            //--删除原本与之关联的系统中现货单生成的备货订单  并根据现货单发货来重生成新的备货订单
            order.UpdateStockQuantity();
            #region jupiter发货登记
            if (saleDeliveryDTO.IsDstRDDelivery && !hadAudited)
            {
                if (SCMOption.HasSAProcessMerge() || (saleDeliveryDTO.IsAutoGenerateSaleOut && !SaleOption.NeedAudit(BusinessVoucherTypeEnum.ST.SaleDispatchVoucher)))
                {
                    new SCMDST().SendDSTDeliveryWhenSaleDeliveryEffect(saleDeliveryDTO);
                }
            }
            #endregion
            #region 费用承担生成单据修改后, 重生成
            var isModifyStockOrder = SCMOption.GetBoolAccValue("SA", "IsModifyStockOrder");
            if (!saleDeliveryDTO.IsCounteractDelivery && !fromMB && !hadAudited && isModifyStockOrder && !saleDeliveryDTO.IsAutoGenerateSaleOut)
            {
                if (saleDeliveryDTO.IsSaleOut == null || saleDeliveryDTO.IsSaleOut.Code == "00")
                {
                    if (!SCMOption.IsLMEnable || !SCMOption.IsUseTransportDistribution || saleDeliveryDTO.DistributionMode.Id != SCMEnum.DistributionMode.SelfDistribution.Id
                           || ((saleDeliveryDTO.IdbusinessType.ToStr() == "65" || saleDeliveryDTO.IdbusinessType.ToStr() == "66")
                                  && saleDeliveryDTO.LogisticsStatus.Id == SCMEnum.LogisticsStatus.Recieved.Id && saleDeliveryDTO.IsDistributionBlueGenRed))
                    {
                        this.DeleteAutoGenerateDraft(saleDeliveryDTO);
                        // The commit call comes before GenSaleOutByHand, so the three throws below
                        // it run after that commit has taken place.
                        Ufida.T.EAP.Aop.Util.ServiceMethodResvol.UserCtrlCommitTrans();
                        Dictionary<string, IList<string>> result = this.GenSaleOutByHand(saleDeliveryDTO);
                        if (result.ContainsKey("listDraftGenerated") && result["listDraftGenerated"].Count > 0)
                        {
                            string values = string.Join(",", result["listDraftGenerated"]);
                            throw new Ufida.T.EAP.ErrorInfo.BusinessException("生成销售出库单失败，生成草稿" + values, "SA_AutoStock_Error");
                        }
                        if (result.ContainsKey("listFailedGenerated") && result["listFailedGenerated"].Count > 0)
                        {
                            throw new Ufida.T.EAP.ErrorInfo.BusinessException("SA_FailedToCreateRdRwitoutCode");
                        }
                        // An empty result also fails, unless the document is read-only.
                        if (result.Count == 0 && !saleDeliveryDTO.IsReadOnly)
                        {
                            throw new Ufida.T.EAP.ErrorInfo.BusinessException("SA_FailedToCreateRdRwitoutCode");
                        }
                    }
                }
            }
            #endregion
            #endregion

        }


    }
}
