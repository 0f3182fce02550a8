/*
 * Validates, copies and prepares sales orders inside the partial SaleOrderBP class. A business
 * type code of "16" marks a return order, and the return-type checks build on that test. Copy
 * starts from Be.Copy, then resets logistics status, member fields, logistics defaults and prices
 * on the copy, and gives it a new voucher code. PreCreate derives the receive amounts from the
 * deposit and an old DTO kept in the dynamic field "__old_dto__", then clears driver ids.
 * ValidMarketingOrgan compares the marketing organ of each detail's warehouse and inventory with
 * the header's organ, depending on the current user's organs and the customer's organ.
 */
using Lanmeria.TP.EAP.UtilTools;
using System;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.AA.FI.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.CS.Interface;
using Ufida.T.CS.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.Log;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.MB.Interface;
using Ufida.T.SA.BE;
using Ufida.T.SA.DTO;
using Ufida.T.SA.Interface;
using Ufida.T.SCM.Base;
using Ufida.T.UA.SA.SaleOrder.Convertor;
using Ufida.T.LM.DTO;
using Ufida.T.AA.DR.DTO;
using Ufida.T.SA.DTO.LogisticsCost;

namespace Ufida.T.SA.BP
{
    public partial class SaleOrderBP : AbstractSalesBP<SaleOrder, SaleOrderDTO, SaleOrderDetailDTO>
    {
        /// <summary>
        /// 退货方式为只退款时，校验明细中不能存在赠品行。
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        public void CheckDetailsPresentInfo(SaleOrderDTO saleOrderDTO)
        {
            // Does nothing when the order or its detail list is null; the only-refund flag depends
            // on the header alone, so it is computed once before the loop.
            if (saleOrderDTO != null && saleOrderDTO.SaleOrderDetails != null)
            {
                bool isOnlyReturnMoney = IsReturnOrderTypeOnlyMoney(saleOrderDTO);

                foreach (SaleOrderDetailDTO dto in saleOrderDTO.SaleOrderDetails)
                {
                    // Rows are checked only for only-refund orders, and the first gift row throws,
                    // so the rows after it are never examined.
                    if (isOnlyReturnMoney)
                    {
                        CheckOnlyReturnMoneyDetail(dto);
                    }
                }
            }
        }

        /// <summary>
        /// 如果 退货方式 为 “00-只退款不退货” 时，整行行类型不能为赠品行。
        /// </summary>
        /// <param name="saleOrderDetailDTO"></param>
        private void CheckOnlyReturnMoneyDetail(SaleOrderDetailDTO saleOrderDetailDTO)
        {
            // Only a row whose IsPresent is exactly true counts as a gift row and is rejected with
            // SA31006.
            if (saleOrderDetailDTO != null && saleOrderDetailDTO.IsPresent == true)
            {
                // 退货方式为“只退款不退货”时，不能存在赠品行
                throw new BusinessException("SA31006");
            }
        }

        /// <summary>
        /// 是否是销售退货单(只有退货单才会有退货的相关字段, 比如退货方式)
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        /// <returns></returns>
        public bool IsSaleReturn(SaleOrderDTO saleOrderDTO)
        {
            // Returns false when the business type is missing or its code is empty; only code "16"
            // counts as a return.
            BusiTypeDTO busiType = saleOrderDTO.BusinessType;
            return busiType != null && !String.IsNullOrEmpty(busiType.Code) && busiType.Code.Equals("16");
        }

        /// <summary>
        /// 是否只退款
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        /// <returns></returns>
        public bool IsReturnOrderTypeOnlyMoney(SaleOrderDTO saleOrderDTO)
        {
            // Passes the order's ReturnOrderType, the enum name "ReturnOrderType" and the code
            // "00" to SCMEnum.CompareOrdinalIgnoreCase.
            return SCMEnum.CompareOrdinalIgnoreCase(saleOrderDTO.ReturnOrderType, "ReturnOrderType", "00");
        }

        /// <summary>
        /// 非退货单却设置了退货方式时抛异常，否则返回是否只退款
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        /// <returns></returns>
        public bool IsReturnOrderTypeOnlyMoneyWithException(SaleOrderDTO saleOrderDTO)
        {
            // An order that is not a return but carries a return type is rejected with a
            // BusinessException.
            if (!IsSaleReturn(saleOrderDTO) && saleOrderDTO != null && saleOrderDTO.ReturnOrderType != null)
            {
                throw new BusinessException(string.Empty);
            }

            // Past the check above, the result is the same as IsReturnOrderTypeOnlyMoney.
            return IsReturnOrderTypeOnlyMoney(saleOrderDTO);
        }

        /// <summary>
        /// 退货单据时, 退货方式不能为空
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        public void RedVoucherWithReturnOrderTypeNull(SaleOrderDTO saleOrderDTO)
        {
            // The return type is required only for return orders, and both the reference and its
            // Id must be set, or SA31008 is thrown.
            if (IsSaleReturn(saleOrderDTO))
            {
                if (saleOrderDTO.ReturnOrderType == null || saleOrderDTO.ReturnOrderType.Id == null)
                {
                    throw new BusinessException("SA31008");
                }
            }
        }

        /// <summary>
        /// 退货单的原币预收款不能大于0
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        public void CheckSubscriptionsRelationWithBusinessType(SaleOrderDTO saleOrderDTO)
        {
            if (IsSaleReturn(saleOrderDTO))
            {
                // For example, a return order with OrigReceiveAmount 50 throws SA31007, while 0
                // passes.
                if (saleOrderDTO.OrigReceiveAmount > decimal.Zero)
                {
                    throw new BusinessException("SA31007");
                }
            }
        }

        /// <summary>
        /// Asks SCMOption whether SA03 vouchers need audit on every read; the value is not cached.
        /// </summary>
        private bool IsSaleOrderNeedAudit
        {
            get
            {
                return SCMOption.IsNeedAudit("SA03");
            }
        }
        /// <summary>
        /// 获取销售订单DTO实例，应在其他API之前首先调用
        /// </summary>
        /// <returns></returns>
        public SaleOrderDTO GetInstance(Ufida.T.EAP.Domains.DTO extendParameter)
        {
            // The cast uses as, so a non-SaleOrderDTO instance from Be comes back as null.
            return Be.GetInstance(extendParameter) as SaleOrderDTO;
        }

        /// <summary>
        /// 复制销售订单
        /// </summary>
        /// <param name="saleOrderDTO">要复制的销售订单</param>
        /// <returns>新的销售订单DTO</returns>
        public override SaleOrderDTO Copy(SaleOrderDTO saleOrderDTO)
        {
            // Be.Copy builds the new order; every later step adjusts this copy, not the source.
            SaleOrderDTO result = Be.Copy(saleOrderDTO);

            // A self-distribution return order copied this way gets an empty logistics status; the
            // business type IDs are compared as strings.
            if ((saleOrderDTO.DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id) && saleOrderDTO.BusinessType.ID.ToString() == BusinessType.Return.ID.ToString())
            {
                // 物流状态处理(用于自配时复制退货单取消发货)
                result.LogisticsStatus = Ufida.T.SCM.Base.SCMEnum.LogisticsStatus.StatusEmpty;
            }

            #region 可用量及会员信息处理

            // Available-quantity data is set on the copy, with null as the second argument.
            AvailableExistingQuery query = new AvailableExistingQuery();
            query.SetAvailableExisting(result, null);

            // The enum service resolves the member state id into an enum item whose code decides
            // below whether member data is kept.
            IEnumService enumService = ServiceFactory.getService() as IEnumService;
            EnumItem enumItem = null;
            // When the source order has no member, the copy's member fields stay as Be.Copy set
            // them.
            if (saleOrderDTO.Member != null)
            {
                if (saleOrderDTO.Member.MemberState != null)
                {
                    // With no member state, enumItem stays null and the member data is cleared
                    // below.
                    enumItem = enumService.getEnumItem(saleOrderDTO.Member.MemberState.Id);
                }
                // 未生效、已过期会员都不需要复制会员信息
                if (UserInfo.LoginDate >= saleOrderDTO.Member.EffectiveDate
                    && (saleOrderDTO.Member.ExpirationDate == null
                    || UserInfo.LoginDate <= saleOrderDTO.Member.ExpirationDate
                    || saleOrderDTO.Member.ExpirationDate == SCMDate.GetMinDateTime()))
                {
                    // Member data is kept only when the login date is on or after the effective
                    // date, the expiration date is null, not yet passed or the minimum date, and
                    // the state code is "0002"; a valid member with state "0001" is cleared.
                    if (enumItem != null && enumItem.Code == "0002")
                    {
                        result.Member = saleOrderDTO.Member;
                        result.IdMember = saleOrderDTO.IdMember;
                        result.Mobilephone = saleOrderDTO.Mobilephone;
                        result.Memberaddress = saleOrderDTO.Memberaddress;
                    }
                    else
                    {
                        result.Member = null;
                        result.IdMember = null;
                        result.Mobilephone = null;
                        result.Memberaddress = null;
                    }
                }
                else
                {
                    // A member not yet in effect or already expired is also cleared, whatever its
                    // state.
                    result.Member = null;
                    result.IdMember = null;
                    result.Mobilephone = null;
                    result.Memberaddress = null;
                }
            }

            #endregion

            #region 物流复制处理
            // Logistics defaults are applied to the copy only when the logistics module is
            // enabled.
            if (SCMOption.IsLMEnable)
            {
                SetLMDefaultValue(result);
            }
            #endregion

            #region 价格复制处理

            // Runs on the copy after member and logistics fields are settled.
            SetRefPriceCollection(result);

            #endregion

            // 重新生成单号
            result.Code = SCMVoucherCode.GetVoucherCodeByDTO("SA03", result);

            // The returned copy carries a code newly generated for voucher type SA03, not the
            // source's code.
            return result;
        }

        /// <summary>
        /// 给物流相关字段赋默认值
        /// </summary>
        /// <param name="saleOrder"></param>
        private void SetLMDefaultValue(SaleOrderDTO saleOrder)
        {
            // Without a customer or customer id, the order's logistics fields are left untouched.
            if (saleOrder == null || saleOrder.Customer == null || saleOrder.Idcustomer == null)
            {
                return;
            }

            // The network carried on the customer DTO is used first.
            LogisticsNetworkDTO logisticsNetworkDTO = saleOrder.Customer.LogisticsNetwork;

            #region 获取收货人,收货人手机,收货网点,物流运费结算方式
            EnumItem logisticsSettlementModes;
            string transDriverName = null;
            string transDriverPhone = null;
            string transVehicleInfo = null;

            SendInfoDTO sendInfoDTO = null;
            // 客户未带出物流网点时
            if (logisticsNetworkDTO == null)
            {
                // 根据客户查询其物流网点
                PartnerDTO partnerDTO = ServiceFactory.getService<IPartnerService>().FindById(saleOrder.Idcustomer);
                // When the customer DTO has no network, the partner is loaded by id and supplies
                // both the network and the freight settlement style; in the other branch the
                // settlement mode is set to null.
                logisticsNetworkDTO = partnerDTO.LogisticsNetwork;
                // 收货人物流“运费结算方式”字段参照自“客户”档案的“物流运费结算方式”
                logisticsSettlementModes = partnerDTO.LogisticsSettleStyle;
            }
            // 否则不设置物流运费结算方式
            else
            {
                logisticsSettlementModes = null;
            }
            if (logisticsNetworkDTO != null)
            {
                // A network without send-info rows is reloaded by id so its send info is
                // available.
                if (logisticsNetworkDTO.SendInfoDTOs == null || logisticsNetworkDTO.SendInfoDTOs.Count <= 0)
                {
                    logisticsNetworkDTO = ServiceFactory.getService<ILogisticsNetworkService>().FindById(logisticsNetworkDTO.ID);
                }
                // Picks the first send info marked default; with none, sendInfoDTO stays null.
                sendInfoDTO = sendInfoDTO = logisticsNetworkDTO.SendInfoDTOs.FirstOrDefault(item => item.IsDefault);
            }
            //收货人,收货人手机,配送车辆取物流网点默认收发信息中的资料

            if (sendInfoDTO != null)
            {
                // Without a default send info these three values stay null and still overwrite the
                // order's fields below.
                transDriverName = sendInfoDTO.SendPerson;
                transDriverPhone = sendInfoDTO.SendMobilePhone;
                transVehicleInfo = sendInfoDTO.CarInfo;
            }

            if (logisticsNetworkDTO != null)
            {
                // Only the id is guarded, so LogisticsNetwork, the settlement mode, the driver
                // name and the vehicle info are all overwritten, with null when nothing was found.
                saleOrder.IdLogisticsNetwork = logisticsNetworkDTO.ID;
            }
            saleOrder.LogisticsNetwork = logisticsNetworkDTO;
            saleOrder.LogisticsSettlementModes = logisticsSettlementModes;
            saleOrder.TransDriverName = transDriverName;
            // 配送方式不是自配时设置司机手机
            if (saleOrder.DistributionMode?.Id != SCMEnum.DistributionMode.SelfDistribution.Id)
            {
                // For self-distribution the order keeps its existing driver phone.
                saleOrder.TransDriverPhone = transDriverPhone;
            }
            saleOrder.TransVehicleInfo = transVehicleInfo;
            #endregion
        }

        public void DeleteCollaborate(SaleOrderDTO saleOrderDTO)
        {
            // The upstream voucher's data is updated with a null order and null state through the
            // converter for the stored voucher type.
            object sourceVoucherTypeCode = saleOrderDTO.IdCollaborateUpVoucherType;//协同上游单据类型
            if (sourceVoucherTypeCode != null)
            {
                SaleOrderConvertorFactory.GetInstance(VoucherType.EnumItemById(sourceVoucherTypeCode.ToString())).UpdateCollaborateData(null, saleOrderDTO.IdCollaborateUpVoucher, null);
            }
        }

        public void UpdateCollaborate(SaleOrderDTO saleOrderDTO)
        {
            object sourceVoucherTypeCode = saleOrderDTO.IdCollaborateUpVoucherType;//协同上游单据类型
            if (sourceVoucherTypeCode != null)
            {
                // Unlike DeleteCollaborate, passes the order itself and the CollaborteToVoucher
                // state to the same converter call.
                SaleOrderConvertorFactory.GetInstance(VoucherType.EnumItemById(sourceVoucherTypeCode.ToString())).UpdateCollaborateData(saleOrderDTO, saleOrderDTO.IdCollaborateUpVoucher, CollaborateState.CollaborteToVoucher);
            }
        }

        /// <summary>
        /// 订预收/订金部分需要处理的逻辑
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        private void PreCreate(SaleOrderDTO saleOrderDTO)
        {
            // 订金为空时置为0
            saleOrderDTO.OrigEarnestMoney = saleOrderDTO.OrigEarnestMoney == null ? 0 : saleOrderDTO.OrigEarnestMoney;

            #region 原币预收款处理
            // The old DTO in dynamic field "__old_dto__" is what separates an edit from a new
            // order here.
            var oldDTO = saleOrderDTO.GetDynamicFieldValue("__old_dto__") as SaleOrderDTO;
            decimal? remainMoney = null;

            if (oldDTO != null)
            {
                // 修改时按订金的变化调整原币预收款
                remainMoney = oldDTO.OrigEarnestMoney - saleOrderDTO.OrigEarnestMoney;
                // Example: the old deposit is 100 and the new one 150, so remainMoney is -50, and
                // a receive amount of 200 becomes 250.
                saleOrderDTO.OrigReceiveAmount = saleOrderDTO.OrigReceiveAmount - remainMoney;

            }
            else
            {
                // 新增时原币预收款取订金
                saleOrderDTO.OrigReceiveAmount = saleOrderDTO.OrigEarnestMoney;
            }
            #endregion

            #region 本位币的金额处理

            // The local-currency amount is recomputed only when the currency and its calculation
            // direction are present; otherwise ReceiveAmount is left as it was.
            if (saleOrderDTO.Currency != null && saleOrderDTO.Currency.CalDirection != null)
            {
                // 乘
                if (saleOrderDTO.Currency.CalDirection.Code == "00")
                {
                    // Direction code "00" multiplies: 100 at rate 6.8 gives 680.00, and midpoints
                    // round away from zero, so 10.005 becomes 10.01.
                    saleOrderDTO.ReceiveAmount = (Math.Round((decimal)(saleOrderDTO.OrigReceiveAmount * saleOrderDTO.ExchangeRate), 2, MidpointRounding.AwayFromZero));
                }
                else
                {
                    // Division happens only for a non-null, non-zero rate; otherwise ReceiveAmount
                    // keeps its earlier value. For example, 100 at rate 3 gives 33.33.
                    if (saleOrderDTO.ExchangeRate != null && saleOrderDTO.ExchangeRate != 0)
                    {
                        saleOrderDTO.ReceiveAmount = (Math.Round((decimal)(saleOrderDTO.OrigReceiveAmount / saleOrderDTO.ExchangeRate), 2, MidpointRounding.AwayFromZero));
                    }
                }
            }
            #endregion 本位币的金额处理

            // New orders pass "Create", so their multi-driver ids are kept; edits pass an empty
            // operation and may have them cleared.
            MultiDriversUpdate(saleOrderDTO, saleOrderDTO.Status == DTOStatus.New ? "Create" : "");
        }

        /// <summary>
        /// 【物流管理】 司机/配送车辆更新逻辑
        /// 司机名称或配送车辆名称修改后,清空多司机明细上的司机id或配送车辆id;新增时不处理
        /// </summary>
        /// <param name="dto"></param>
        /// <param name="operation"></param>
        private void MultiDriversUpdate(SaleOrderDTO dto, string operation = "")
        {
            // 新增时不处理
            if (string.Equals(operation, "Create", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }
            // After a driver-name edit, the driver id on each multi-driver row is cleared so it no
            // longer points to the old driver.
            if (dto.ChangedProperty.Contains("driversname") && dto.MultiDrivers != null)
            {
                dto.MultiDrivers.ForEach(item => item.IdTransDriver = null);
            }
            // In the same way, a vehicle-name edit clears the vehicle id on each row.
            if (dto.ChangedProperty.Contains("vehiclesname") && dto.MultiDrivers != null)
            {
                dto.MultiDrivers.ForEach(item => item.IdTransVehicle = null);
            }
        }
        /// <summary>
        /// 校验单据头的营销机构
        /// </summary>
        /// <param name="saleOrderDTO"></param>
        private void ValidMarketingOrgan(SaleOrderDTO saleOrderDTO)
        {

            // Skips all checks when there is no order or the header has no marketing organ.
            object idMarketingOrgan = saleOrderDTO?.IdmarketingOrgan;
            if (saleOrderDTO == null || idMarketingOrgan == null)
            {
                return;
            }
            var userInfo = UserInfo;
            if (userInfo == null)
            {
                return;
            }
            // Orders carrying the dynamic field "collaborateAutoSet" skip the detail checks in the
            // account-admin branch below, but not the later checks.
            var OBJ_ErpMigrated = saleOrderDTO.GetDynamicFieldValue("collaborateAutoSet");//协同生成的单据
            //验证是否是账套管理员，如果是则验证具体仓库是否属于营销机构
            if (userInfo.IsAccountAdmin)
            {
                // For an account admin whose own organ differs from the current organ, each row's
                // warehouse organ must equal the header's (SA3709), and each inventory organ must
                // equal it or be "1" (SA3710 with the inventory name); ids are compared as
                // strings, ignoring case.
                if (userInfo.BelongMarketOrg?.ID != null && userInfo.CurrentMarketOrg?.ID != null && !userInfo.BelongMarketOrg.ID.ToString().Equals(userInfo.CurrentMarketOrg.ID.ToString(), StringComparison.OrdinalIgnoreCase))
                {
                    if (OBJ_ErpMigrated == null)
                    {
                        //验证仓库和存货是否属于营销机构
                        for (int i = 0; i < saleOrderDTO.SaleOrderDetails.Count; i++)
                        {
                            var detailDTO = saleOrderDTO.SaleOrderDetails[i];
                            var inventoryDTO = detailDTO.Inventory;
                            var warehouseDTO = detailDTO.Warehouse;

                            if (warehouseDTO?.IdmarketingOrgan != null
   && !warehouseDTO.IdmarketingOrgan.ToString().Equals(idMarketingOrgan.ToString(), StringComparison.OrdinalIgnoreCase))
                            {
                                throw new BusinessException("SA3709");
                            }
                            //存货签约的是集团的营销机构不用校验
                            if (inventoryDTO?.IdMarketingOrgan != null
   && !inventoryDTO.IdMarketingOrgan.ToString().Equals(idMarketingOrgan.ToString(), StringComparison.OrdinalIgnoreCase)
     && inventoryDTO.IdMarketingOrgan.ToString() != "1")
                            {
                                throw new BusinessException("SA3710", inventoryDTO.Name);
                            }
                        }
                    }

                }
            }




            //验证是否是集团管理员只校验仓库，是否属于营销机构
            if (userInfo.CurrentMarketOrg?.ID != null && userInfo.CurrentMarketOrg.ID.ToString().Equals("1", StringComparison.OrdinalIgnoreCase))

            {
                // When the current organ is "1", every warehouse that has an organ must match the
                // header's organ; this runs whatever the admin branch did, including for
                // collaborate-generated orders.
                for (int i = 0; i < saleOrderDTO.SaleOrderDetails.Count; i++)
                {
                    var detailDTO = saleOrderDTO.SaleOrderDetails[i];
                    var warehouseDTO = detailDTO.Warehouse;

                    if (warehouseDTO?.IdmarketingOrgan != null
&& !warehouseDTO.IdmarketingOrgan.ToString().Equals(idMarketingOrgan.ToString(), StringComparison.OrdinalIgnoreCase))
                    {
                        throw new BusinessException("SA3709");
                    }
                }
            }

            //验证客户的营销机构不是集团时,不允许签约集团的存货
            var idPmarketingOrgan = saleOrderDTO.Customer?.IdPmarketingOrgan;
            // When the customer's organ is not "1", an inventory organ other than the customer's
            // or "1" throws SA3711; these comparisons are case-sensitive. For example, customer
            // "5" with inventory "7" throws, while inventory "5" or "1" passes.
            if (idPmarketingOrgan != null
                && !idPmarketingOrgan.ToString().Equals("1", StringComparison.OrdinalIgnoreCase))
            {
                for (int i = 0; i < saleOrderDTO.SaleOrderDetails.Count; i++)
                {
                    var detailDTO = saleOrderDTO.SaleOrderDetails[i];
                    var inventoryDTO = detailDTO.Inventory;
                    if (inventoryDTO?.IdMarketingOrgan != null && !inventoryDTO.IdMarketingOrgan.ToString().Equals(idPmarketingOrgan.ToString())
                        && !inventoryDTO.IdMarketingOrgan.ToString().Equals("1"))
                    {
                        throw new BusinessException("SA3711", inventoryDTO.Name);
                    }
                }
            }
        }
    }
}
