/*
 * Imports a batch of sale orders and reports the failures. ImportVoucher fills system data and
 * missing attributes on the whole list, then hands it to Create. Create saves each order in its
 * own transaction: it runs DataProcess, then DataCheck, sets the logistics and distribution
 * fields, calls SaleOrderBP.Create and VoucherAuditSubmit, and then commits. Any error rolls back
 * only that order. The error is stored in the returned dictionary under the order's
 * ImportVoucherCode, and the loop moves on to the next order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Ufida.T.EAP.Domains;
using Ufida.T.SA.DTO;
using Ufida.T.EAP.DBLayer;
using Ufida.T.EAP.Aop.Excel;
using Ufida.T.EAP.Aop.Excel.Attribute;
using Ufida.T.SA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DBLayer.Util;
using Ufida.T.Aop;
using Ufida.T.EAP.Aop.Repository;
using Ufida.T.EAP.Aop.Util;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.DBLayer.Mapper;
using Ufida.T.EAP.DBLayer.SQLBuilder;
using Ufida.T.SCM.Base;
using Ufida.T.CM.Interface;
using Ufida.T.AA.Interface;
using Ufida.T.AA.DTO;


namespace Ufida.T.SA.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;
    /// <summary>
    /// 销售订单导入功能BP类
    /// </summary>
    public class SaleOrderImport : SaleImportBase
    {
        /// <summary>
        /// 销售订单导入类
        /// </summary>
        /// <param name="dtos">销售订单列表</param>
        /// <param name="param">导入类型集合</param>
        /// <returns></returns>
        public Dictionary<string, object> ImportVoucher(IList<DTO> dtos, Dictionary<string, object> param)
        {
            // A null or empty list returns an empty dictionary at once, so SetVoucherSysInfo and
            // CompleteAttribute never run.
            if (dtos == null || dtos.Count == 0)
            {
                return new Dictionary<string, object>();
            }

            //(特例)赋值单据系统数据
            SetVoucherSysInfo(dtos, param);
          
            //(特例)新增或修改销售订单界面参照字段无法处理的属补充（）
            CompleteAttribute(dtos);
           
            //提交单据
            return Create(dtos, param);
        }

        /// <summary>
        /// 新增单据
        /// </summary>
        /// <param name="dtos">返回销售订单列表</param>
        /// <param name="param">导入类型集合(特例)以后有查询条件可以添加</param>
        /// <returns></returns>
        public virtual Dictionary<string, object> Create(IList<DTO> dtos, Dictionary<string, object> param)
        {
            // Maps ImportVoucherCode to that order's list of exceptions. Orders that save have no
            // entry, so an empty result means every order was saved. Keys must be unique, because
            // Dictionary.Add throws on a duplicate code.
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // One SaleOrderBP instance is reused to save every order in the loop.
            SaleOrderBP bp = new SaleOrderBP();
            if (dtos == null || dtos.Count == 0)
            {
                return dic;
            }

            var i = new BusinessException("", "ST_Ext_000").Data.Count;
            // The foreach casts each item to SADTO outside the try, so an item of another type
            // throws and ends the whole call.
            foreach (SADTO dto in dtos)
            {
                //单据新增状态
                dto.Status = DTOStatus.New;

                // An order with no business type gets the Common type, and both the object and its
                // ID are set.
                if (((SaleOrderDTO)dto).IdbusinessType == null)
                {
                    ((SaleOrderDTO)dto).BusinessType = SaleDeliveryBusinessType.Common; ((SaleOrderDTO)dto).IdbusinessType = SaleDeliveryBusinessType.Common.ID;
                }
                //发货信息处理
                dto.SetDynamicFieldValue("isImport", true);
                // Declared before the try so the catch can append the exception to whatever list
                // DataProcess or DataCheck last returned.
                IList<Exception> checkList = new List<Exception>();
                try
                {
                    //数据加工处理（改变数据库中的数据）必须放置在数据检查之前！！！
                    checkList = DataProcess(dto);
                    // DataProcess can already have changed database data, so its errors roll back
                    // the transaction before the next order is handled. Code is set to the import
                    // code so the caller can match the failed order.
                    if (checkList != null && checkList.Count > 0)
                    {
                        dto.Code = dto.GetFieldValue("ImportVoucherCode").ToString();
                        dic.Add(dto.GetFieldValue("ImportVoucherCode").ToString(), checkList);
                        ServiceMethodResvol.UserCtrlRollBackTrans();
                        continue;
                    }
                    //数据校验
                    checkList = DataCheck(dto);
                    // Validation errors are handled the same way: record them under the import
                    // code, roll back, and skip saving.
                    if (checkList != null && checkList.Count > 0)
                    {
                        dto.Code = dto.GetFieldValue("ImportVoucherCode").ToString();
                        dic.Add(dto.GetFieldValue("ImportVoucherCode").ToString(), checkList);
                        ServiceMethodResvol.UserCtrlRollBackTrans();
                        continue;
                    }
                    //保存数据库
                    if ((dto as SaleOrderDTO).LogisticsStatus == null)
                    { (dto as SaleOrderDTO).LogisticsStatus = SCMEnum.LogisticsStatus.UnShip; }

                    // The distribution line, vehicle and driver are kept only when logistics and
                    // transport distribution are both on and the order uses self distribution. In
                    // every other case the distribution and dispatch fields are cleared before
                    // saving.
                    if (SCMOption.IsLMEnable && SCMOption.IsUseTransportDistribution)
                    {
                        // With a null DistributionMode the ?. yields null, so the comparison fails
                        // and the order takes the clearing branch.
                        if ((dto as SaleOrderDTO).DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id)
                        {
                            var routePlanService = ServiceFactory.getService() as IRoutePlan;
                            var truckService = ServiceFactory.getService() as ITruckService;
                            var personService = ServiceFactory.getService() as IPersonService;
                            RoutePlanDTO routePlan = null;
                            TruckDTO truck = null;
                            PersonDTO person = null;
                            // An explicit distribution line is looked up by ID without an
                            // authority check. Otherwise the route plan is found from the order's
                            // customer.
                            if ((dto as SaleOrderDTO).IdDistributionLine != null && !string.IsNullOrEmpty((dto as SaleOrderDTO).IdDistributionLine.ToString()))
                            { routePlan = routePlanService.FindByIdNoAuth((dto as SaleOrderDTO).IdDistributionLine); }
                            else
                            { routePlan = routePlanService.FindByCustomerId((dto as SaleOrderDTO).Idcustomer.ToString()); }
                            // The route plan is applied only when one was found and it is not
                            // disabled. If not, the imported line ID is left as it was.
                            if (routePlan != null && !routePlan.IsDisable)
                            {
                                (dto as SaleOrderDTO).IdDistributionLine = routePlan.ID; (dto as SaleOrderDTO).DistributionLine = routePlan;
                            }
                            // An explicit vehicle ID other than "0" wins. Otherwise the first car
                            // listed on the route plan is used, if the plan has any cars.
                            if ((dto as SaleOrderDTO).IdTransVehicle != null && !string.IsNullOrEmpty((dto as SaleOrderDTO).IdTransVehicle.ToString()) && (dto as SaleOrderDTO).IdTransVehicle.ToString() != "0")
                            { truck = truckService.FindByIdNoAuth((dto as SaleOrderDTO).IdTransVehicle); }
                            else if (routePlan != null && routePlan.RoutePlanCarDTOs != null && routePlan.RoutePlanCarDTOs.Count > 0 && routePlan != null)
                            {
                                truck = routePlan.RoutePlanCarDTOs[0].Car;
                            }
                            // The vehicle is written back only when one was found and it is not
                            // disabled.
                            if (truck != null && !truck.Disabled)
                            { (dto as SaleOrderDTO).IdTransVehicle = truck.ID; (dto as SaleOrderDTO).TransVehicle = truck; }

                            // An explicit driver ID other than "0" wins. Otherwise the person
                            // linked to the chosen truck is looked up.
                            if ((dto as SaleOrderDTO).IdSendPerson != null && !string.IsNullOrEmpty((dto as SaleOrderDTO).IdSendPerson.ToString()) && (dto as SaleOrderDTO).IdSendPerson.ToString() != "0")
                            { person = personService.FindById((dto as SaleOrderDTO).IdSendPerson); }
                            else if (truck != null && truck.IdPerson != null)
                            {
                                person = personService.FindById(truck.IdPerson);
                            }
                            // The person becomes the send person only if they are marked as a
                            // driver and are not disabled.
                            if (person != null && person.IsDriver && !person.Disabled)
                            { (dto as SaleOrderDTO).IdSendPerson = person.ID; (dto as SaleOrderDTO).SendPerson = person; }
                            // The driver phone is filled from the found person only when the
                            // import left it empty.
                            if (string.IsNullOrEmpty((dto as SaleOrderDTO).TransDriverPhone) && person != null)
                            {
                                (dto as SaleOrderDTO).TransDriverPhone = person.MobilePhoneNo;
                            }
                            (dto as SaleOrderDTO).TransVehicleInfo = "";
                            (dto as SaleOrderDTO).IdCarDispatcher = null;
                            (dto as SaleOrderDTO).CarDispatcher = null;
                            (dto as SaleOrderDTO).DeliveryTime = null;
                            (dto as SaleOrderDTO).DispatchTime = null;
                            (dto as SaleOrderDTO).EntruckingTime = null;
                        }
                        else
                        {
                            (dto as SaleOrderDTO).IdDistributionLine = null;
                            (dto as SaleOrderDTO).DistributionLine = null;
                            (dto as SaleOrderDTO).IdTransVehicle = null;
                            (dto as SaleOrderDTO).TransVehicle = null;
                            (dto as SaleOrderDTO).IdSendPerson = null;
                            (dto as SaleOrderDTO).SendPerson = null;
                            (dto as SaleOrderDTO).IdCarDispatcher = null;
                            (dto as SaleOrderDTO).CarDispatcher = null;
                            (dto as SaleOrderDTO).DeliveryTime = null;
                            (dto as SaleOrderDTO).DispatchTime = null;
                            (dto as SaleOrderDTO).EntruckingTime = null;
                        }
                    }
                    else
                    {
                        (dto as SaleOrderDTO).IdDistributionLine = null;
                        (dto as SaleOrderDTO).DistributionLine = null;
                        (dto as SaleOrderDTO).IdTransVehicle = null;
                        (dto as SaleOrderDTO).TransVehicle = null;
                        (dto as SaleOrderDTO).IdSendPerson = null;
                        (dto as SaleOrderDTO).SendPerson = null;
                        (dto as SaleOrderDTO).IdCarDispatcher = null;
                        (dto as SaleOrderDTO).CarDispatcher = null;
                        (dto as SaleOrderDTO).DeliveryTime = null;
                        (dto as SaleOrderDTO).DispatchTime = null;
                        (dto as SaleOrderDTO).EntruckingTime = null;
                    }

                    // Saves the prepared order. The audit and submit step that follows depends on
                    // this order having been created.
                    bp.Create(dto as SaleOrderDTO);
                       
                    //对象建立的是否直接审核提交都需要根据用户是否指定审核人为自己
                    VoucherAuditSubmit(dto);

                    // Each order commits on its own, so orders saved earlier in the loop stay
                    // saved when a later one fails.
                    ServiceMethodResvol.UserCtrlCommitTrans();
                }
                catch (Exception ex)
                {
                    //回滚事务
                    ServiceMethodResvol.UserCtrlRollBackTrans();
                    // DataProcess or DataCheck may return null, so a fresh list is made before the
                    // exception is added.
                    if (checkList == null) checkList = new List<Exception>();
                    checkList.Add(ex);
                    dto.Code = dto.GetFieldValue("ImportVoucherCode").ToString();
                    dic.Add(dto.GetFieldValue("ImportVoucherCode").ToString(), checkList);
                }
            }
            // Holds only the failed orders; an empty dictionary means every order in the batch was
            // saved.
            return dic;
        }

        /// <summary>
        /// 销售订单数据处理
        /// </summary>
        /// <param name="dto">单据</param>
        /// <returns></returns>
        private IList<Exception> DataProcess(SADTO dto)
        {
            // Delegates to SaleOrderProcess with this importer's VoucherTypeCode and returns its
            // list of errors, which Create treats as failure when non-empty.
            SaleOrderProcess process = new SaleOrderProcess(dto, this.VoucherTypeCode);
            return process.Process();
        }

        /// <summary>
        /// 销售订单数据校验
        /// </summary>
        /// <param name="dto">单据</param>
        /// <returns></returns>
        private IList<Exception> DataCheck(SADTO dto)
        {
            // The check receives the base class's voucherInfo and OrigVoucherInfo, so it validates
            // against the same voucher metadata the import uses.
            SaleOrderCheck check = new SaleOrderCheck(dto as SaleOrderDTO, this.VoucherTypeCode)
            {
                VoucherInfo = voucherInfo,
                OrigVoucherInfo = OrigVoucherInfo
            };
            return check.Check();
        }
    }
}
