/*
 * Adds logistics-related checks and a red-voucher reversal routine to the sales order service. Two
 * private predicates test whether an order's logistics state or distribution settings allow an
 * operation, and CheckVoucherUpdated compares a stored order's Ts against one a caller holds.
 * RedInvertedVoucher reads ids from the workflow bypass parameters and copies quantities, units
 * and amounts from the red order's lines onto the matching original lines. It then recalculates
 * the original order through the adapter, restores its Code and Ts, and updates it. The service
 * fields are resolved once when each BP instance is created.
 */
using Ufida.T.AA;
using Ufida.T.AA.Interface;
using Ufida.T.ARAP.Interface;
using Ufida.T.EAP;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.GL.Interface;
using Ufida.T.KM;
using Ufida.T.LM.DTO.BasicData;
using Ufida.T.LM.DTO.LanmeriaLogisticsDataManagement;
using Ufida.T.LM.DTO.ExtService;
using Ufida.T.LM.DTO.TransportDistribution;
using Ufida.T.LM.DTO.TransportDistribution.MB;
using Ufida.T.LM.Interface;
using Ufida.T.LM.Interface.ExtService;
using Ufida.T.LM.Interface.MB;
using Ufida.T.MB;
using Ufida.T.MB.Interface;
using Ufida.T.PR.Interface;
using Ufida.T.RE.Interface;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.SCM.Commands;
using Ufida.T.SCM.Commands.VoucherDetails;
using Ufida.T.SCM.DTO;
using Ufida.T.SCM.IBE;
using Ufida.T.SCM.IDao.DAO;
using Ufida.T.SCM.Interface;
using Ufida.T.SCM.Interface.ExactInventoryCost;
using Ufida.T.SCM.Interface.Import;
using Ufida.T.SCM.Interface.RealInvCheck;
using Ufida.T.SM.Interface;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.ST.DTO.OLE;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
namespace Ufida.T.SA.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;
    /// <summary>
    /// 销售订单BP服务
    /// </summary>
    public partial class SaleOrderBP : Ufida.T.SA.BP.AbstractSalesBP<Ufida.T.SA.BE.SaleOrder, Ufida.T.SA.DTO.SaleOrderDTO, Ufida.T.SA.DTO.SaleOrderDetailDTO>
    {
        #region 分销系统物流状态
        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, a null LogisticsStatus returns false on its
        /// own. Otherwise false comes only for a non-red voucher whose status is one of the eight
        /// listed states. A red voucher with any non-null status returns true.
        /// </summary>
        private bool CheckDistributionVoucherStatus(SaleOrderDTO saleOrderDTO)
        {
            if (saleOrderDTO.LogisticsStatus == null
                || !Ufida.T.SCM.Base.SCMVoucher.IsRedVoucher(saleOrderDTO.IdbusinessType) &&
                (Ufida.T.SCM.Base.SCMEnum.LogisticsStatus.Marked.Id.Equals(saleOrderDTO.LogisticsStatus.Id)
                || Ufida.T.SCM.Base.SCMEnum.LogisticsStatus.NextDistribution.Id.Equals(saleOrderDTO.LogisticsStatus.Id)
                || Ufida.T.SCM.Base.SCMEnum.LogisticsStatus.PartRecieved.Id.Equals(saleOrderDTO.LogisticsStatus.Id)
                || Ufida.T.SCM.Base.SCMEnum.LogisticsStatus.Recieved.Id.Equals(saleOrderDTO.LogisticsStatus.Id)
                || Ufida.T.SCM.Base.SCMEnum.LogisticsStatus.Rejection.Id.Equals(saleOrderDTO.LogisticsStatus.Id)
                || Ufida.T.SCM.Base.SCMEnum.LogisticsStatus.UnDistribution.Id.Equals(saleOrderDTO.LogisticsStatus.Id)
                || Ufida.T.SCM.Base.SCMEnum.LogisticsStatus.Shipped.Id.Equals(saleOrderDTO.LogisticsStatus.Id)
                || Ufida.T.SCM.Base.SCMEnum.LogisticsStatus.RetWarehouse.Id.Equals(saleOrderDTO.LogisticsStatus.Id)))
            {
                return false;
            }
            return true;
        }
        #endregion
        #region 配送到运输
        private bool CheckDistributionToTMS(SaleOrderDTO saleOrderDTO, SaleOrderDTO oldSaleOrderDTO = null)
        {
            // Either the new or the old order having self distribution is enough. The old order is
            // optional, so a call with only the new DTO checks just that one.
            if (SCMOption.IsLMEnable &&
                SCMOption.IsUseTransportDistribution
                && ((saleOrderDTO != null && saleOrderDTO.DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id) || (oldSaleOrderDTO != null && oldSaleOrderDTO.DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id)))

            {
                // Even when all the option checks pass, the result is true only when the LM
                // account value DistributionBasis equals "43"; any other value falls through to
                // false.
                if (SCMOption.GetAccValue("LM", "DistributionBasis") == "43")
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region 物流调用-校验单据是否变更

        /// <summary>
        ///  校验当前单据是否更新
        /// </summary>
        /// <param name="Param"></param>
        /// <returns></returns>
        public CheckVoucherUpdatedReturnEntity CheckVoucherUpdated(CheckVoucherUpdatedParamEntity Param)
        {
            var returnModel = new CheckVoucherUpdatedReturnEntity();
            SaleOrderDTO upperVoucher = null;
            // A non-empty refVoucherCode takes precedence over refVoucherId. If neither is
            // supplied, upperVoucher stays null.
            if (!string.IsNullOrEmpty(Param.refVoucherCode)) upperVoucher = this.FindByCode(Param.refVoucherCode);
            else if (Param.refVoucherId.HasValue) upperVoucher = this.FindById(Param.refVoucherId);
            // A missing order, or one whose ID converts to an empty string, is reported as
            // deleted.
            returnModel.hasDeleted = upperVoucher == null || upperVoucher.ID.ToStr("") == "";
            // The Ts comparison ignores case, so "A1" and "a1" count as unchanged. With no order
            // found, the null Ts matches only a null Param.ts.
            returnModel.hasUpdated = !string.Equals(upperVoucher?.Ts, Param.ts, StringComparison.OrdinalIgnoreCase);
            return returnModel;
        }

        #endregion

        /// <summary>
        /// The as cast leaves a field null if the factory returns an object that does not implement
        /// the interface.
        /// </summary>
        private IArapReceivePayment ArapReceivePayment = ServiceFactory.getService<IArapReceivePayment>() as IArapReceivePayment;

        private IVoucherTypeService voucherTypeService = ServiceFactory.getService<IVoucherTypeService>() as IVoucherTypeService;

        private ITransportDistribution transportDistribution = ServiceFactory.getService<ITransportDistribution>() as ITransportDistribution;

        private ITransportDistributionGenVoucher TransportDistributionGenVoucherSv = ServiceFactory.getService<ITransportDistributionGenVoucher>() as ITransportDistributionGenVoucher;

        #region 红单冲销操作
        /// <summary>
        /// Expects ByPassParam to hold __redOrigDtoId, __redOrderId and
        /// __deletedRedSaleOrderDetailId, the last one a List&lt;string&gt; of source detail ids.
        /// </summary>
        public void RedInvertedVoucher(DTOForWF dto)
        {
            #region 数据准备

            //原始销售订单数据
            SaleOrderDTO redOrigDto = this.FindById(dto.ByPassParam["__redOrigDtoId"], true) as SaleOrderDTO;

            //红字销售订单数据
            SaleOrderDTO redDto = this.FindById(dto.ByPassParam["__redOrderId"], true) as SaleOrderDTO;

            //删除的红单销售订单子表
            List<string> deletedRedSaleOrderDetailId = dto.ByPassParam["__deletedRedSaleOrderDetailId"] as List<string>;

            #endregion

            #region 更新数据

            //获取最新的原始销售订单数据累计开票金额
            decimal? origAmount = 0;

            //备份原始销售订单数据
            SaleOrderDTO oldOrderDto = ((DTO)redOrigDto).Clone() as SaleOrderDTO;

            // Collects only original lines that some red line points to. Because it later replaces
            // SaleOrderDetails, original lines with no matching red line are left out of the
            // update.
            var list = new List<SaleOrderDetailDTO>();

            redDto.SaleOrderDetails.ForEach(saleOrderDetail =>
            {
                // Matching compares the original line ID with the red line's SourceVoucherDetailId
                // as strings, and the first match wins.
                var item = redOrigDto.SaleOrderDetails.Where(detail => detail.ID.ToStr("") == saleOrderDetail.SourceVoucherDetailId.ToStr("")).FirstOrDefault();

                if (item != null)
                {
                    #region 更新数量
                    item.Idwarehouse = saleOrderDetail.Idwarehouse;
                    item.Warehouse = saleOrderDetail.Warehouse;
                    item.Quantity = saleOrderDetail.Quantity;
                    item.Quantity2 = saleOrderDetail.Quantity2;
                    // Base and sub quantities are cleared rather than copied from the red line.
                    item.BaseQuantity = null;
                    item.SubQuantity = null;

                    // For single-unit inventory, or a unit whose ChangeType1 id is "24", the red
                    // line's units replace the original ones. Other lines keep their own units,
                    // and Idunit2 is stored in idUnitExt2.
                    if (item.Inventory.IsSingleUnit || item.Unit.ChangeType1?.Id == "24")
                    {
                        item.Idunit = saleOrderDetail.Idunit;
                        item.Unit = saleOrderDetail.Unit;
                        item.Idunit2 = saleOrderDetail.Idunit2;
                        item.Unit2 = saleOrderDetail.Unit2;
                        item.BaseUnit = null;
                        item.SubUnit = null;
                    }
                    else
                    {
                        item.SetFieldValue("idUnitExt2", item.Idunit2);
                    }
                    item.CompositionQuantity = saleOrderDetail.CompositionQuantity;
                    #endregion

                    #region 更新金额
                    item.ReturnReason = saleOrderDetail.ReturnReason;
                    item.OrigDiscountAmount = saleOrderDetail.OrigDiscountAmount;
                    item.OrigTaxAmount = saleOrderDetail.OrigTaxAmount;
                    item.OrigTax = saleOrderDetail.OrigTax;
                    item.OrigDiscount = saleOrderDetail.OrigDiscount;
                    item.OrigDiscountPrice = saleOrderDetail.OrigDiscountPrice;
                    item.OrigTaxPrice = saleOrderDetail.OrigTaxPrice;
                    item.DiscountAmount = saleOrderDetail.DiscountAmount;
                    item.TaxAmount = saleOrderDetail.TaxAmount;
                    item.Tax = saleOrderDetail.Tax;
                    item.Discount = saleOrderDetail.Discount;
                    item.DiscountPrice = saleOrderDetail.DiscountPrice;
                    item.TaxPrice = saleOrderDetail.TaxPrice;
                    item.SourceVoucherDetailId = saleOrderDetail.SourceVoucherDetailId;
                    // A line whose source id is in the deleted list is marked Deleted, and every
                    // other matched line is marked Modified.
                    item.Status = deletedRedSaleOrderDetailId.Contains(saleOrderDetail.SourceVoucherDetailId.ToStr(null)) ? DTOStatus.Deleted : DTOStatus.Modified;
                    // Sums the tax-inclusive amount of every matched line, deleted ones included,
                    // and a null counts as 0. For example, lines of 100 and -30 give 70. Because
                    // the sum starts at 0, the order total is never null.
                    origAmount += item.OrigTaxAmount.GetValueOrDefault();
                    #endregion

                    list.Add(item);
                }

            });

            //累计开票金额
            redOrigDto.OrigTaxAmount = origAmount;

            //重新构建原始销售订单子表数据
            redOrigDto.SaleOrderDetails = list;

            //调用接口计算原始销售订单合计数据
            MBSaleOrderYYAdapter insMBSaleOrderYYAdapter = new MBSaleOrderYYAdapter();

            #region 计算优化功能
            // These five submit flags and Operation are set on the order before it goes to the
            // adapter.
            redOrigDto.SetDynamicFieldValue("amountsubmit", false);

            redOrigDto.SetDynamicFieldValue("priceSubmit", false);

            redOrigDto.SetDynamicFieldValue("availablesubmit", false);

            redOrigDto.SetDynamicFieldValue("customercreditsubmit", false);

            redOrigDto.SetDynamicFieldValue("clerkcreditsubmit", false);

            redOrigDto.SetDynamicFieldValue("Operation", "1"); // 这个动态属性是用来标识红字发票冲减单据计算标志，通过传1进来打标志
            #endregion

            redOrigDto.SetDynamicFieldValue("PatchTime", "20200107");
            // Request returns the recalculated order, and this replaces redOrigDto. Every later
            // step works on the returned DTO, not on the instance edited above.
            redOrigDto = (SaleOrderDTO)insMBSaleOrderYYAdapter.Request(redOrigDto);
            #region 解决Ts冲突问题

            // The clone was taken before any line edits, so the update receives the order as it
            // was loaded.
            redOrigDto.SetDynamicFieldValue("__old_dto__", oldOrderDto);

            //使用备份Dto的Code和Ts进行保存
            redOrigDto.Code = oldOrderDto.Code;

            // Restoring the loaded Ts keeps the Ts sent to Update equal to the Ts of the record as
            // it was read.
            redOrigDto.Ts = oldOrderDto.Ts;


            redOrigDto.SetDynamicFieldValue("isCodeExt", true);

            #endregion

            #region 设置子表服务状态

            redOrigDto.SaleOrderDetails.ForEach(x =>
            {
                // Statuses are applied again to the adapter's returned lines because these are the
                // lines Update saves.
                x.Status = deletedRedSaleOrderDetailId.Contains(x.SourceVoucherDetailId.ToStr(null)) ? DTOStatus.Deleted : DTOStatus.Modified;
            });
            #endregion

            // Only the original order is saved here, and the red order is not updated by this
            // method.
            this.Update(redOrigDto);

            #endregion
        }

        #endregion
    }
}
