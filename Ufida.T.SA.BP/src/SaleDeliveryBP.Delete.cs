using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.EAP.DataStruct.Entity;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.BAP.BusinessApplication.Entity;
using Ufida.T.BAP.BusinessApplication.Handler;
using Ufida.T.SA.DTO;
using Ufida.T.SA.BP.Event;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.DTO.Query;
using Ufida.T.EAP.DBLayer;
using Ufida.T.SA.DTO.Credit;
using Ufida.T.SA.BP.Credit;
using Ufida.T.SA.DTO.F025;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DTOPersister;
using Ufida.T.CS.Interface;
using Ufida.T.CS.Interface.IExpenseVoucher;
using Ufida.T.CS.Interface.IIncomeVoucher;
using Ufida.T.ST.Interface;
using Ufida.T.AA.Interface;
using Ufida.T.PU.Interface;
using Ufida.T.PU.DTO;
using static Ufida.T.SCM.Base.SCMEnum;
using Ufida.T.SCM.BusinessApplication.Convertor;
using Ufida.T.BAP.BusinessApplication.Helper;
using Ufida.T.AA.DR.Interface;
using Ufida.T.SA.DTO.Validate;
using Ufida.T.SA.BP.BPValidate;
using Ufida.T.EAP.DTO.Interface;
using Ufida.T.SA.DTO.Query;
using Ufida.T.SA.BE;
using Ufida.T.UA.SA;
using Ufida.T.MB.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.LM.Interface;
using Ufida.T.SA.Interface;
using Ufida.T.UA.SA.Processor;
using Ufida.T.SA.BP.BPHolder;
using Ufida.T.GL.Interface;
using Ufida.T.CM.Interface;
using Ufida.T.SA.BP.Event.ApplyEvent;
using Ufida.T.UA.FI;
using Ufida.T.AA.DTO.SDContract;
using Ufida.T.SA.BP.Event.ToolEvent;
using Ufida.T.MB.DTO;
using Ufida.T.RE.Interface;
using Ufida.T.ARAP.Interface;
using Ufida.T.CS.DTO;

namespace Ufida.T.SA.BP
{
    public partial class SaleDeliveryBP : AbstractSalesBP<SaleDelivery, SaleDeliveryDTO, SaleDeliveryDetailDTO>
    {
        /// <summary>
        /// The order of steps matters: every check that can reject the delete runs before the first
        /// update call, and the BE delete only runs after source relations, stock and credit have
        /// been reversed.
        /// </summary>
        public override void Delete(SaleDeliveryDTO saleDeliveryDTO)
        {
            #region 已协同关系，不允许删除
            // Any non-null collaborate state blocks the delete, whatever its value.
            if (saleDeliveryDTO.CollaborateState != null)
            {
                throw new BusinessException("SA3705");
            }
            #endregion

            #region B2B平台的销售订单，不允许删除
            // DirectCallSource is null-checked first, so vouchers with no call source pass this
            // check.
            if (saleDeliveryDTO.DirectCallSource != null && saleDeliveryDTO.DirectCallSource.Id.Equals(SCMEnum.DirectCallSource.B2B.Id))
            {
                throw new BusinessException("SA31002");
            }
            #endregion

            #region 销售执行情况
            // The same query object is kept until the end of the method, where UpdateStockQuantity
            // runs after the voucher is gone. Its detail list is loaded here, before anything is
            // changed.
            var queryBll = new B2BGetExecuteQuantityBySaleDelivery(saleDeliveryDTO.ID);
            queryBll.GetOrderDetailList();
            #endregion
            
            #region  待审核、以生效退货单校验 
            // The lower-case "delete" and the mixed-case "Delete" are passed as given to the
            // respective checks.
            SaleDeliveryValidate StatusValidate = new SaleDeliveryValidate();
            StatusValidate.ValidateSaleReturn(saleDeliveryDTO, "Delete");
            StatusValidate.CheckSaleDispatchVoucherGenDoc(saleDeliveryDTO, "delete");
            CheckHadSaleDeliveryFromSaleDispatch(saleDeliveryDTO, "delete");
            #endregion 

            #region  3.  初始化中间数据
            foreach (var detail in saleDeliveryDTO.SaleDeliveryDetails)
            {
                // Details are marked Delete even for a new voucher, which returns just below
                // without touching storage.
                detail.Status = DTOStatus.Delete;
            }
            // HasAudit drives several branches below: the effective-state check, the unaudit
            // validation, member points, draft deletion and the cost un-posting.
            bool HasAudit = this.HasAudit(saleDeliveryDTO);

            if (saleDeliveryDTO.Status == DTOStatus.New)
            {
                return;
            }
            // With an audit process in use, an effective voucher must be unaudited before it can
            // be deleted.
            if (HasAudit && saleDeliveryDTO.VoucherState.Id.Equals(DTO.VoucherState.Effective.Id))
            {
                throw new BusinessException("SA04073");
            }
            // Without an audit process, the per-detail unaudit validation runs in two cases. One
            // is when the account merges the sales process. The other is when the voucher
            // auto-generates a sale-out and the sale dispatch voucher has no audit process.
            if (!HasAudit)
            {
                // Holds whether the sale dispatch voucher type has an audit process, as read from
                // the context table.
                var isSaleDispatch = base.BusinessContext.AuditProcessTable[BusinessVoucherTypeEnum.ST.SaleDispatchVoucher];
                if (this.BusinessContext.AccountInfo.HasSAProcessMerge || (saleDeliveryDTO.IsAutoGenerateSaleOut && !isSaleDispatch))
                {
                    foreach (var item in saleDeliveryDTO.SaleDeliveryDetails)
                    {
                        #region  来源订单并且部分执行（累积超发数量（绝对数量）小于或等于0，即没有任何超发），不允许弃审
                        OffEffectiveValidate(item, "Unaudit");


                        #endregion
                    }
                }
            }

            // This validator checks the execution state. Its Validate call runs before any of the
            // update calls below.
            SaleDeliveryValidate StatusValidate_execute = new SaleDeliveryValidate();
            StatusValidate_execute.IsExecuting(saleDeliveryDTO);
            StatusValidate_execute.Validate();

            #region  创建更新上游单据的UpdateBackHolder
            // Reassigned for each source group in the loop below.
            IUpdateBack<SaleDeliveryDTO> UpdateBack = null;
            var neaestDTO = new List<string>();
            #endregion
            // Ids are compared as strings. When the voucher auto-generates a sale-out and nothing
            // has been stocked out yet, the draft dispatch built from it is deleted.
            if (saleDeliveryDTO.IsSaleOut != null && saleDeliveryDTO.IsAutoSaleOut && saleDeliveryDTO.IsSaleOut.Id.ToString() == VoucherOutStockState.UnStockOut.Id.ToString())
            {
                (ServiceFactory.getService() as ISaleDispatch).DeleteDraftBySourceVoucher(saleDeliveryDTO);
            }

            #endregion

            #region  4.  业务处理。
            // Works on a clone so the detail lists can be regrouped by source. Each clone detail
            // takes its Status, RetailPrice and location statuses from the original detail with
            // the same ID. A missing ID makes ToList()[0] throw. Location statuses are matched by
            // index, so both location lists must have the same order and count.
            SaleDeliveryDTO clone = saleDeliveryDTO.CloneWithStatus();
            foreach (SaleDeliveryDetailDTO Detail in clone.SaleDeliveryDetails)
            {
                Detail.Status = saleDeliveryDTO.SaleDeliveryDetails.Where(b => b.ID == Detail.ID).ToList()[0].Status;
                Detail.RetailPrice = saleDeliveryDTO.SaleDeliveryDetails.Where(b => b.ID == Detail.ID).ToList()[0].RetailPrice;
                for (int i = 0; i < Detail.InventoryLocations.Count; i++)
                {
                    Detail.InventoryLocations[i].Status = saleDeliveryDTO.SaleDeliveryDetails.Where(b => b.ID == Detail.ID).ToList()[0].InventoryLocations[i].Status;
                }
            }

            #region  额度控制地方

            // The same Delete operation type is used for both the credit variance calculation and
            // the save further down.
            EnumItem OperationTypeItem = SCMEnum.GetEnumValue("OperationType", "Delete");

            CreditOccupancyBP CreditOccupancyBP = new CreditOccupancyBP();
            List<CreditOccupancyDTO> CreditOccupancyDTOList = new List<CreditOccupancyDTO>();
            // The credit variance is computed from the original DTO while it still holds all its
            // details, because that list is cleared a few lines later. The resulting list is only
            // saved after every source group is processed.
            CreditOccupancyBP.CalcVariance(saleDeliveryDTO, null, OperationTypeItem, CreditOccupancyDTOList, CreditCalcOpportunity.SaveVoucher, false);
            #endregion
            #region   并发控制地方
            SaleConcurrencyControl(saleDeliveryDTO);
            #endregion
            #region   发货单按上游单据分组删除，保证单条单据的关系更新
            // Details are grouped by source voucher type id, and a null id becomes the
            // empty-string key. For example, details with types A, A and null form two groups: {A,
            // A} and {null}.
            var detailGroup = clone.SaleDeliveryDetails.GroupBy(a => a.IdsourceVoucherType == null ? string.Empty : a.IdsourceVoucherType.ToString());
            // The original list is emptied here and refilled from each group at the end of the
            // loop. Afterwards it holds the clone's detail objects, each pointing back to the
            // original header.
            saleDeliveryDTO.SaleDeliveryDetails.Clear();
            foreach (var group in detailGroup)
            {

                var details = group.ToList<SaleDeliveryDetailDTO>();
                clone.SaleDeliveryDetails = details;
                // The clone header takes its source fields from the first detail of the group, so
                // each group is handled as coming from one source voucher type.
                clone.IdsourceVoucherType = details[0].IdsourceVoucherType;
                clone.SourceVoucherCode = details[0].SourceVoucherCode;
                clone.SourceVoucherType = details[0].SourceVoucherType;


                foreach (SaleDeliveryDetailDTO dto in clone.SaleDeliveryDetails)
                {
                    dto.SaleDelivery = saleDeliveryDTO;
                    dto.Status = DTOStatus.Delete;
                }

                #region 处理source删除操作
                // Reset for each group so a holder from the previous group is not reused. Groups
                // without a source voucher type only get stock and available-quantity handling.
                UpdateBack = null;
                if (clone.SourceVoucherType != null)
                {
                    UpdateBack = UpdateBackBySaleDeliveryHolderFactory.Instance.Create(clone.SourceVoucherType, clone);
                    UpdateBack.DeleteSetSourceRelation(clone);
                }
                #endregion

                #region 处理即时库存
                QuantityCurrentStock(null, clone, "Delete");
                #endregion


                #region 处理可用量
                if (!saleDeliveryDTO.IsBeforeSystemInuse)
                {
                    // Available quantity is left alone for vouchers recorded before the system
                    // went into use.
                    QuantityAvailableControl(clone, null, HasAudit, clone.GetDynamicFieldValue("IsControl"), "Delete");
                }
                #endregion
                #region  第4步：把单据（更新过关联关系的单据）更新到数据库
                if (UpdateBack != null)
                {
                    // The holder's Delete runs after the relation reset and the stock updates for
                    // this group.
                    UpdateBack.Delete(clone);
                }
                #endregion

                
                foreach (SaleDeliveryDetailDTO dto in clone.SaleDeliveryDetails)
                {
                    dto.SaleDelivery = saleDeliveryDTO;
                    saleDeliveryDTO.SaleDeliveryDetails.Add(dto);
                }

            }
            #endregion

            #region 处理额度

            CreditOccupancyBP.Save(CreditOccupancyDTOList, OperationTypeItem);
            #endregion
            
            // Details are set to Unchanged before the auto sale-out holder runs, then set back to
            // Delete for bookkeeping and the steps after it.
            foreach (SaleDeliveryDetailDTO dto in saleDeliveryDTO.SaleDeliveryDetails)
            {
                dto.Status = DTOStatus.Unchanged;

            }
            #region 处理销售自动生成销售出库单

            if (saleDeliveryDTO.IsAutoGenerateSaleOut)
            {
                AutoGenerateSaleOutHolder.Execute(saleDeliveryDTO, null, DTO.OperateType.Delete);
            }
            #endregion

            foreach (var item in saleDeliveryDTO.SaleDeliveryDetails)
            {
                item.Status = DTOStatus.Delete;
            }

            #region 生成记账凭证 新增
            SDBookKeepingHolder.BookKeeping(saleDeliveryDTO, DTO.OperateType.Delete);
            #endregion

            #region 删除 收支费用单 关联关系
            (ServiceFactory.getService() as IExpenseVoucherForOuterService).DeleteRelation(saleDeliveryDTO);
            (ServiceFactory.getService() as IIncomeVoucherForOuterService).DeleteRelation(saleDeliveryDTO);
            #endregion

            #region 删除累计资金积分
            // Member points are reversed only when all of these hold: no audit process, amounts
            // are counted by sale delivery, a member is set, the voucher is not from before system
            // use, and a balance integral was recorded.
            if (!HasAudit)
            {
                if (isAmountBySaleDelivery)
                {
                    if (saleDeliveryDTO.IdMember != null && saleDeliveryDTO.Member != null && !saleDeliveryDTO.IsBeforeSystemInuse)
                    {
                        if (saleDeliveryDTO.ThisBalanceIntegral != null)
                        {
                            DeleteMemberIntergral(saleDeliveryDTO);
                        }
                    }

                }
            }
            #endregion

            #region 弃审 清除核销记录
            SaleIOUBP SaleIOUBP = new SaleIOUBP();
            SaleIOUBP.ClearSaleIOU(saleDeliveryDTO);
            #endregion

            #region 弃审司机工资和物流状态得继续执行下去

            #region 校验是否红冲且物流状态为某些类型
            // Red vouchers are blocked when driver wages or receipts already exist. Blue vouchers
            // are blocked when their logistics state is one of those named in the next message.
            if (Ufida.T.SCM.Base.SCMTransportDistributionHelper.RedCannotDeleteUnaudit(saleDeliveryDTO))
            {
                throw new Exception("已核算过司机工资或做过收款，不能进行此操作");
            }
            #endregion

            #region 校验是否是蓝字且物流状态为某些类型

            if (Ufida.T.SCM.Base.SCMTransportDistributionHelper.BlueCannotDeleteUnaudit(saleDeliveryDTO))
            {
                throw new Exception("物流状态为【待配送/部分签收/全拒收/待下次配送/已签收】时销货单不能删除！");

            }
            #endregion

            #region 新增：销货单弃审前，传送相应的数据到TMS
            // When the voucher was sent to TMS distribution, the distribution is deleted only if
            // its status allows it. Otherwise the delete fails here, before the BE delete.
            if (CheckDistributionToTMS(saleDeliveryDTO, null))
            {
                if (CheckDistributionVoucherStatus(saleDeliveryDTO))
                {
                    (ServiceFactory.getService() as ITransportDistribution).Delete(saleDeliveryDTO);
                }
                else
                {
                    throw new Exception("当前自配送单据物流状态为不可删除状态！");
                }
            }

            #endregion
            #endregion

            #region  调用主BE的Delete方法来删除主DTO
            // The header and its details, all now marked Delete, are removed through the BE.
            this.Be.Delete(saleDeliveryDTO);
            #endregion

            if (!HasAudit)
            {
                #region 如果存在该销货单关联已生效的草稿单据，则需要同步删除，反之更新到此DTO
                // A linked downstream draft from collaboration is only removed when there is no
                // audit process.
                if (saleDeliveryDTO.IdCollaborateDownDraftVoucher != null)
                {
                    DeleteDraft(saleDeliveryDTO);
                }
                #endregion
            }
            #region 处理销售自动生成销售出库单

            // This repeats the draft dispatch deletion after the BE delete. Here it also requires
            // that the voucher has no audit process and that the auto-generate sale-out flag is
            // set.
            if (!base.HasAuditProcess && saleDeliveryDTO.IsSaleOut != null && saleDeliveryDTO.IsAutoGenerateSaleOut && saleDeliveryDTO.IsSaleOut.Id.ToString() == VoucherOutStockState.UnStockOut.Id.ToString())
            {
                (ServiceFactory.getService() as ISaleDispatch).DeleteDraftBySourceVoucher(saleDeliveryDTO);
            }

            #endregion

            #region 弃审时操作促销表
            if (isAmountBySaleDelivery)
            {
                SaleDeliveryDTO dto = null;
                // The previous DTO is read from the "__old_dto__" dynamic field. When that field
                // is absent or not a SaleDeliveryDTO, null is passed as the old version.
                dto = saleDeliveryDTO.GetDynamicFieldValue("__old_dto__") as SaleDeliveryDTO;
                PromotionHelper.UpdateUsePromotionTimes(saleDeliveryDTO, dto, "del", DTO.VoucherType.SaleDelivery.Code.ToString());
            }
            #endregion
            #region  新增：单据弃审删除协同
            DeleteCollaborate(saleDeliveryDTO);
            #endregion

            #region 箱条码
            UpdataBackPackBoxVoucher(saleDeliveryDTO, "Delete");
            #endregion
            #region 删除单据编号
            SCMVoucherCode.SetVoucherCodeForDelete("SA04", saleDeliveryDTO);
            #endregion

            #region 更新货订单库存量
            queryBll.UpdateStockQuantity();
            #endregion

            #region 处理销售出库记账
            // Cost postings for goods sent out are reversed only when there is no audit process.
            if (!HasAudit)
                (ServiceFactory.getService() as ISendOutGoodsBookCost).UnDoAccount(saleDeliveryDTO);
            #endregion

            #region  序列号
            (ServiceFactory.getService() as ISerialNumber).UnDoSN(saleDeliveryDTO);
            #endregion

            (ServiceFactory.getService() as IBoxBarCodeRecord).UnDoBoxBarCodeRecord(saleDeliveryDTO);

            #region 删除更新回上游单据
            AbstactUpdateBackByNoSourceRelation.UpdateBackInventory(null, saleDeliveryDTO, "Delete");
            #endregion

            #region 销售自动生成库存请调单

            DeleteAutoStockRequestTransferPurchaseBase(saleDeliveryDTO);

            #endregion
            #endregion
        }

        /// <summary>
        /// A convertor is chosen by the upstream collaborating voucher type. Passing a null DTO and
        /// a null state clears the collaboration data on that upstream voucher. Nothing happens
        /// when no upstream type is set.
        /// </summary>
        public void DeleteCollaborate(SaleDeliveryDTO saleDeliveryDTO)
        {
            var idCollaborateType = saleDeliveryDTO.IdCollaborateUpVoucherType;
            if (idCollaborateType != null)
            {
                SaleDeliveryConvertor convertor = SaleDeliveryConvertorFactory.Instance.Create(VoucherType.EnumItemById(idCollaborateType.ToString()));
                convertor.UpdateCollaborateData(null, saleDeliveryDTO.IdCollaborateUpVoucher, null);

            }
        }

        /// <summary>
        /// Uses the same convertor lookup as DeleteCollaborate, but writes this DTO to the upstream
        /// voucher with the CollaborteToVoucher state.
        /// </summary>
        public void UpdateCollaborate(SaleDeliveryDTO saleDeliveryDTO)
        {
            var idCollaborateType = saleDeliveryDTO.IdCollaborateUpVoucherType;
            if (idCollaborateType != null)
            {
                SaleDeliveryConvertor convertor = SaleDeliveryConvertorFactory.Instance.Create(VoucherType.EnumItemById(idCollaborateType.ToString()));
                convertor.UpdateCollaborateData(saleDeliveryDTO, saleDeliveryDTO.IdCollaborateUpVoucher, CollaborateState.CollaborteToVoucher);

            }
        }

        /// <summary>
        /// Returns early for red vouchers, and when no detail has box barcodes. The loop does not
        /// stop at the first match, but the result is the same either way.
        /// </summary>
        private void UpdataBackPackBoxVoucher(SaleDeliveryDTO saleDeliveryDTO, string operateType)
        {
            if (SCMVoucher.IsRedVoucher_New(saleDeliveryDTO.IdbusinessType))
            {
                return;
            }

            bool IsBoxBarCode = false;
            foreach (SaleDeliveryDetailDTO detail in saleDeliveryDTO.SaleDeliveryDetails)
            {
                if (!string.IsNullOrEmpty(detail.BoxBarCodes))
                {
                    IsBoxBarCode = true;
                }
            }
            if (!IsBoxBarCode)
            {
                return;
            }
            SaleDeliveryDTO oldDTO = null;

            if (saleDeliveryDTO.GetDynamicFieldValue("__old_dto__") != null)
            {
                oldDTO = (SaleDeliveryDTO)saleDeliveryDTO.GetDynamicFieldValue("__old_dto__");
            }
            IPackBoxVoucher IPackBoxVoucher = ServiceFactory.getService() as IPackBoxVoucher;
            // The comparison ignores case, so "Delete" takes this branch. A delete sends no new
            // DTO and passes the current one in the old position; other operations send the
            // current DTO with the stored old one.
            if (operateType.ToLower() == "delete")
            {
                IPackBoxVoucher.UpdateBack(null, saleDeliveryDTO, operateType);
            }
            else
            {
                IPackBoxVoucher.UpdateBack(saleDeliveryDTO, oldDTO, operateType);
            }
        }

        void DeleteAutoGenerateDraft(SaleDeliveryDTO dto)
        {
        }

    }
}
