/*
 * Imports a batch of sale delivery vouchers, saving each one in its own transaction and collecting
 * failures instead of stopping. ImportVoucher applies the base class's system info and attribute
 * completion, then Create walks the DTOs. For each one, DataProcess and SetInvLocation prepare it,
 * DataCheck validates it, logistics fields are resolved or cleared, and SaleDeliveryBP.Create plus
 * VoucherAuditSubmit save it before the commit. A voucher that reports errors or throws is rolled
 * back and listed in the returned dictionary under its ImportVoucherCode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ufida.T.SCM.DTO;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Util;

namespace Ufida.T.SA.BP
{
    /// <summary>
    /// 销售发货单导入
    /// </summary>
    public class SaleDeliveryImoport : SaleImportBase
    {
        public Dictionary<string, object> ImportVoucher(IList<EAP.Domains.DTO> dtos, Dictionary<string, object> param)
        {
            // A null or empty batch returns an empty result before any system info is set.
            if (dtos == null || dtos.Count == 0)
            {
                return new Dictionary<string, object>();
            }

            //设置单据系统信息
            SetVoucherSysInfo(dtos, param);

            //对dto关联实体進行补充
            CompleteAttribute(dtos);

            // Both preparation steps run over the whole batch before Create starts its per-voucher
            // transactions.
            return Create(dtos, param);

        }


        public virtual Dictionary<string, object> Create(IList<EAP.Domains.DTO> dtos, Dictionary<string, object> param)
        {
            // Maps each failed voucher's ImportVoucherCode to its exception list; vouchers that
            // save are not added.
            Dictionary<string, object> result = new Dictionary<string, object>();
            SaleDeliveryBP bp = new SaleDeliveryBP();
            BusinessException bExc = new BusinessException(string.Empty, "ST_Ext_000");
            if (dtos == null || dtos.Count == 0)
            {
                return result;
            }
            //处理需要使用事务的错误信息
            int count = bExc.Data.Count;
            // Each element must be an SADTO and, for the casts below, a SaleDeliveryDTO.
            // ImportVoucherCode must be set on each, and Dictionary.Add needs those codes to be
            // unique within the batch.
            foreach (SADTO item in dtos)
            {
                // The voucher is marked new and flagged with the isImport dynamic field before
                // DataProcess and DataCheck read it.
                item.Status = DTOStatus.New;
                item.SetDynamicFieldValue("isImport", true);
                //检查单据
                IList<Exception> exceptions = new List<Exception>();
                try
                {
                    exceptions = DataProcess(item);
                    // Locations are assigned before the DataProcess errors are examined, so a
                    // rejected voucher may still have its detail locations rewritten in memory.
                    SetInvLocation(item as SaleDeliveryDTO);

                    // Process errors end this voucher: its code is set to the import code, the
                    // user-controlled transaction is rolled back, and the loop moves on without
                    // running DataCheck.
                    if (exceptions != null && exceptions.Count > 0)
                    {
                        result.Add(item.GetFieldValue("ImportVoucherCode").ToString(), exceptions);
                        item.Code = item.GetFieldValue("ImportVoucherCode").ToString();
                        ServiceMethodResvol.UserCtrlRollBackTrans();
                        continue;
                    }
                    // DataCheck replaces the list, so from here on only check errors are reported.
                    exceptions = DataCheck(item);
                    if (item != null)
                    {
                        foreach (SaleDeliveryDetailDTO detailDto in (item as SaleDeliveryDTO).SaleDeliveryDetails)
                        {
                            bool ret = false;
                            // A detail line flagged as having had no original discount price
                            // before import gets that price reset to null after DataCheck, but
                            // only when its inventory is a labor cost. The flag must parse as
                            // true: "True" resets the price, while "1" fails bool.TryParse and
                            // leaves it.
                            object valueTemp = detailDto.GetDynamicFieldValue("beforeImportSaleDeliveryDetailOrigDiscountPriceIsNull");
                            if (valueTemp != null && bool.TryParse(valueTemp.ToString(), out ret) && ret)
                            {
                                if (detailDto.Inventory != null && detailDto.Inventory.IsLaborCost)
                                {
                                    detailDto.OrigDiscountPrice = null;
                                }
                            }
                        }
                    }
                    // Check errors are handled like process errors: they are recorded, the
                    // transaction is rolled back and the voucher is skipped.
                    if (exceptions != null && exceptions.Count > 0)
                    {
                        result.Add(item.GetFieldValue("ImportVoucherCode").ToString(), exceptions);
                        item.Code = item.GetFieldValue("ImportVoucherCode").ToString();
                        ServiceMethodResvol.UserCtrlRollBackTrans();
                        continue;
                    }
                    // A voucher with no logistics status is saved as UnShip.
                    if ((item as SaleDeliveryDTO).LogisticsStatus == null)
                    {
                        (item as SaleDeliveryDTO).LogisticsStatus = SCM.Base.SCMEnum.LogisticsStatus.UnShip;
                    }
                    // Delivery fields are resolved only when both logistics options are on and the
                    // mode is self-distribution. Any other mode, or options switched off, clears
                    // the line, the vehicle, the dispatcher and the delivery, dispatch and
                    // entrucking times.
                    if (SCM.Base.SCMOption.IsLMEnable && SCM.Base.SCMOption.IsUseTransportDistribution)
                    {
                        if ((item as SaleDeliveryDTO).DistributionMode?.Id == SCM.Base.SCMEnum.DistributionMode.SelfDistribution.Id)
                        {
                            CM.Interface.IRoutePlan routePlanService = ServiceFactory.getService() as CM.Interface.IRoutePlan;
                            AA.Interface.ITruckService truckService = ServiceFactory.getService() as AA.Interface.ITruckService;
                            AA.Interface.IPersonService personService = ServiceFactory.getService() as AA.Interface.IPersonService;

                            AA.DTO.RoutePlanDTO routePlan = null;
                            AA.DTO.TruckDTO truck = null;
                            AA.DTO.PersonDTO person = null;

                            // An explicit distribution line id wins; otherwise the route plan is
                            // found by the voucher's customer. The plan is applied only if it is
                            // found and not disabled.
                            if ((item as SaleDeliveryDTO).IdDistributionLine != null && !string.IsNullOrEmpty((item as SaleDeliveryDTO).IdDistributionLine.ToString()))
                            {
                                routePlan = routePlanService.FindByIdNoAuth((item as SaleDeliveryDTO).IdDistributionLine);
                            }
                            else
                            {
                                routePlan = routePlanService.FindByCustomerId((item as SaleDeliveryDTO).Idcustomer.ToString());
                            }
                            if (routePlan != null && !routePlan.IsDisable)
                            {
                                (item as SaleDeliveryDTO).IdDistributionLine = routePlan.ID;
                                (item as SaleDeliveryDTO).DistributionLine = routePlan;
                            }
                            // An explicit vehicle id other than "0" is looked up directly;
                            // otherwise the first car on the route plan is used. The vehicle is
                            // applied only if it is found and not disabled.
                            if ((item as SaleDeliveryDTO).IdTransVehicle != null && !string.IsNullOrEmpty((item as SaleDeliveryDTO).IdTransVehicle.ToString()) && (item as SaleDeliveryDTO).IdTransVehicle.ToString() != "0")
                            {
                                truck = truckService.FindByIdNoAuth((item as SaleDeliveryDTO).IdTransVehicle);
                            }
                            else if (routePlan != null && routePlan.RoutePlanCarDTOs != null && routePlan.RoutePlanCarDTOs.Count > 0 && routePlan != null)
                            {
                                //此时不应该通过Id直接查询，因为Id为该配送线路上次保存的id，可能会存在一个配送线路这次配置车辆一、上次配置车辆二，
                                //那么导入的发货单获取到车辆Id则为车辆二。实际车辆一才为最后配置车辆
                                truck = routePlan.RoutePlanCarDTOs[0].Car;
                            }
                            if (truck != null && !truck.Disabled)
                            {
                                (item as SaleDeliveryDTO).IdTransVehicle = truck.ID;
                                (item as SaleDeliveryDTO).TransVehicle = truck;
                            }
                            // The send person comes from an explicit id other than "0", or else
                            // from the chosen truck's person. That person is applied only if they
                            // are a driver and not disabled.
                            if ((item as SaleDeliveryDTO).IdSendPerson != null && !string.IsNullOrEmpty((item as SaleDeliveryDTO).IdSendPerson.ToString()) && (item as SaleDeliveryDTO).IdSendPerson.ToString() != "0")
                            {
                                person = personService.FindById((item as SaleDeliveryDTO).IdSendPerson);
                            }
                            else if (truck != null && truck.IdPerson != null)
                            {
                                person = personService.FindById(truck.IdPerson);
                            }
                            if (person != null && person.IsDriver && !person.Disabled)
                            {
                                (item as SaleDeliveryDTO).IdSendPerson = person.ID;
                                (item as SaleDeliveryDTO).SendPerson = person;
                            }

                            // The phone is copied from any looked-up person when the import left
                            // it blank. After that, the vehicle info text, the dispatcher and the
                            // delivery, dispatch and entrucking times are cleared.
                            if (string.IsNullOrEmpty((item as SaleDeliveryDTO).TransDriverPhone) && person != null)
                            {
                                (item as SaleDeliveryDTO).TransDriverPhone = person.MobilePhoneNo;
                            }
                            (item as SaleDeliveryDTO).TransVehicleInfo = "";
                            (item as SaleDeliveryDTO).IdCarDispatcher = null;
                            (item as SaleDeliveryDTO).CarDispatcher = null;
                            (item as SaleDeliveryDTO).DeliveryTime = null;
                            (item as SaleDeliveryDTO).DispatchTime = null;
                            (item as SaleDeliveryDTO).EntruckingTime = null;
                        }
                        else
                        {
                            //自提
                            (item as SaleDeliveryDTO).IdDistributionLine = null;
                            (item as SaleDeliveryDTO).DistributionLine = null;
                            (item as SaleDeliveryDTO).IdTransVehicle = null;
                            (item as SaleDeliveryDTO).TransVehicle = null;
                            (item as SaleDeliveryDTO).IdCarDispatcher = null;
                            (item as SaleDeliveryDTO).CarDispatcher = null;
                            (item as SaleDeliveryDTO).DeliveryTime = null;
                            (item as SaleDeliveryDTO).DispatchTime = null;
                            (item as SaleDeliveryDTO).EntruckingTime = null;
                        }

                    }
                    else
                    {
                        //配送导入存在物流手动配置情况，在物流手动情况将会全部清掉
                        (item as SaleDeliveryDTO).IdDistributionLine = null;
                        (item as SaleDeliveryDTO).DistributionLine = null;
                        (item as SaleDeliveryDTO).IdTransVehicle = null;
                        (item as SaleDeliveryDTO).TransVehicle = null;
                        (item as SaleDeliveryDTO).IdCarDispatcher = null;
                        (item as SaleDeliveryDTO).CarDispatcher = null;
                        (item as SaleDeliveryDTO).DeliveryTime = null;
                        (item as SaleDeliveryDTO).DispatchTime = null;
                        (item as SaleDeliveryDTO).EntruckingTime = null;
                    }

                    // Saving, audit submission and commit run in this order; an exception in
                    // either earlier step skips the commit and lands in the catch.
                    bp.Create(item as SaleDeliveryDTO);

                    VoucherAuditSubmit(item);

                    ServiceMethodResvol.UserCtrlCommitTrans();
                }
                catch (Exception exc)
                {
                    // The rollback undoes this voucher's transaction. The exception is then
                    // appended to any errors already gathered for the voucher and recorded under
                    // its import code.
                    ServiceMethodResvol.UserCtrlRollBackTrans();
                    if (exceptions == null)
                    {
                        exceptions = new List<Exception>();
                    }
                    exceptions.Add(exc);
                    item.Code = item.GetFieldValue("ImportVoucherCode").ToString();
                    result.Add(item.GetFieldValue("ImportVoucherCode").ToString(), exceptions);
                }
            }
            return result;
        }

        /// <summary>
        /// Handles each detail line whose Warehouse field has positions and whose InventoryLocation
        /// field holds a name. It looks that name up within the warehouse and, when found, replaces
        /// the line's InventoryLocations with one entry carrying the whole line quantity and units.
        /// Lines with no match keep their locations.
        /// </summary>
        private void SetInvLocation(SaleDeliveryDTO dto)
        {
            var service = ServiceFactory.getService() as AA.Interface.IInvLocationService;
            foreach (SaleDeliveryDetailDTO item in dto.SaleDeliveryDetails)
            {
                AA.DTO.WarehouseDTO wh= item.GetFieldValue("Warehouse") as AA.DTO.WarehouseDTO;
                if (wh != null && wh.HasPosition)
                {
                    object position = item.GetFieldValue("InventoryLocation");
                    if (position != null)
                    {
                        AA.DTO.InvLocationDTO model = null;

                        IList existing = null;

                        // Single quotes in the name are doubled so the name stays inside the
                        // quoted literal of the filter; the warehouse id is appended as a number.
                        existing = service.FindList("name = '" + position.ToString().Replace("'", "''") + "' and idwarehouse=" + wh.ID.ToString());

                        if (existing != null && existing.Count > 0)
                        {
                            // When several locations share the name, the first one returned is
                            // used.
                            model = existing[0] as AA.DTO.InvLocationDTO;

                            IList<SA.DTO.InventoryLocationDTO> location = new List<SA.DTO.InventoryLocationDTO>();
                            InventoryLocationDTO newDTO = new InventoryLocationDTO();
                            newDTO.Status = DTOStatus.New;
                            newDTO.IdinvLocation = model.ID;
                            newDTO.Code = model.Code;
                            newDTO.Name = model.Name;
                            newDTO.InvLocation = model;
                            // The entry takes the full line quantity, e.g. a line of 10 units at
                            // position A-01 gets one A-01 entry of 10.
                            newDTO.Quantity = item.Quantity;
                            newDTO.Quantity2 = item.Quantity2;
                            newDTO.Idunit = item.Idunit;
                            newDTO.Idunit2 = item.Idunit2;
                            newDTO.Unit = item.Unit;
                            newDTO.Unit2 = item.Unit2;
                            newDTO.IdsaleDeliveryDetailDTO = item.ID ;
                            location.Add(newDTO);
                            item.InventoryLocations = location;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Runs SaleDeliveryProcess for the base class's VoucherTypeCode and returns its error
        /// list, which Create treats as fatal when it is not empty.
        /// </summary>
        private IList<Exception> DataProcess(SADTO dto)
        {
            SaleDeliveryProcess process = new SaleDeliveryProcess(dto, VoucherTypeCode);
            return process.Process();
        }

        private IList<Exception> DataCheck(SADTO dto)
        {
            // Code "SA04" uses SaleDeliveryCheck and any other code uses OrigSaleDeliveryCheck.
            // Both receive the base class's voucherInfo and OrigVoucherInfo before Check runs.
            if (VoucherTypeCode == "SA04")
            {
                SaleDeliveryCheck check = new SaleDeliveryCheck(dto as SaleDeliveryDTO, VoucherTypeCode);
                check.VoucherInfo = voucherInfo;
                check.OrigVoucherInfo = OrigVoucherInfo;
                return check.Check();
            }
            else
            {
                OrigSaleDeliveryCheck check = new OrigSaleDeliveryCheck(dto as SaleDeliveryDTO, VoucherTypeCode);
                check.VoucherInfo = voucherInfo;
                check.OrigVoucherInfo = OrigVoucherInfo;
                return check.Check();
            }
        }
    }
}
