/*
 * Writes transport-distribution results back onto sale orders and builds red return orders from
 * distributed orders. UpdateDistributionSaleVoucherInfo splits the incoming codes into batches of
 * 50. For each batch it loads the orders and, on self-distribution orders, overwrites logistics
 * status, route, driver, vehicle, dispatcher, times and multi-driver rows, saving each order. It
 * then hands the same codes to the sale delivery and dispatch services and sends grouped status
 * changes through ITransportDistribution. UpdateBackDistributionSaleVoucherInfo does the same for
 * orders whose SourceVoucherCode matches the given codes, writing status and times with one SQL
 * statement. The photo methods store and read DeliveryPhoto, and GetReturnOrderRelationConvert
 * either updates an existing red order or creates one, returning an anonymous object with id,
 * code, amount and sign-count info.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Domains;
using Ufida.T.SCM.Base;
using Ufida.T.RE.Interface.QueryCondition;
using Ufida.T.SA.DTO;
using Ufida.T.SA.BE;
using Ufida.T.EAP.Dal;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.Privilege.DTO;
using Ufida.T.CM.Interface;
using Ufida.T.EAP.OSS.OSSPubBucketHelper;
using Ufida.T.SM.Interface;
using Ufida.T.EAP.Utils;
using Ufida.T.BAP.Base;
using Ufida.T.BAP;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Excel.ExcelLibrary;
using Ufida.T.SCM.Interface;
using Ufida.T.SCM.Interface.Param;
using System.Data;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.GL.Interface;
using Ufida.T.GL.DTO.CodeRule;
using Ufida.T.AA.Interface;
using System.Linq.Expressions;
using System.Web.Script.Serialization;
using Ufida.T.SA.DTO.ReportDTO;
using Ufida.T.SCM.DTO;
using Ufida.T.CS.DTO;
using Ufida.T.EAP.Cache;
using Ufida.T.PR.Interface;
using Ufida.T.SCM.BusinessApplication;
using Ufida.T.ME.Interface;
using Ufida.T.ST.Interface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.SCM.DTO.Parameter;
using Ufida.T.SA.Interface;
using Ufida.T.EAP.Domains.Enum;
using Ufida.T.AA.DTO;
using Ufida.T.BAP.Entity.DTO;
using Ufida.T.SM.DTO;
using System.Windows.Forms;
using Lanmeria.T.MiniProgram.Model;
using Lanmeria.TP.EAP.Cloud.Interface;
using Ufida.T.CS.Interface;
using Ufida.T.EAP.DTO.Interface;
using Ufida.T.ST.DTO;
using Ufida.T.PU.Interface;
using Ufida.T.PU.DTO;
using Ufida.T.GL.DTO;
using Ufida.T.CM.DTO;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.AA.BP;
using Ufida.T.SM.VoucherSetting.Interface;
using Ufida.T.SM.DTO.VoucherSetting;
using Ufida.T.SCM.Interface.ReconciliationData.Once;
using Ufida.T.ARAP.Interface;
using Ufida.T.LM.Interface;
using Ufida.T.ME.DTO;
using Ufida.T.EAP.DTOPersister;
using Ufida.T.CS.BP;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.WF.DTO.Core;
using Ufida.T.EAP.WF.DTO.Data.Event;
using Ufida.T.EAP.WF.DTO.DefinitionScheme;
using Ufida.T.EAP.WF.DTO.Sys;
using Ufida.T.LM.DTO;
using Ufida.T.EAP.Login;
using Ufida.T.EAP.DBLayer.SimpleQuery;
using Ufida.T.EAP.DTO;
using Ufida.T.EAP.OSS.Interface;
using Ufida.T.CS.Interface.Business.ContractApproveBusiness;
using Ufida.T.EAP.QueryExt.InnerDTO;
using Ufida.T.EAP.QueryExt.Query.Dimension;
using Ufida.T.LM.DTO.TransportDistribution;
using Ufida.T.LM.DTO.TransportDistribution.MB;
using Ufida.T.MB.DTO;
using Ufida.T.MB.Interface;
using Ufida.T.MP.Interface;
using Ufida.T.PR.DTO;
using Ufida.T.RE.DTO;
using Ufida.T.ST.BP;

namespace Ufida.T.SA.BP
{
    public partial class SaleOrderBP : AbstractSalesBP<SaleOrder, SaleOrderDTO, SaleOrderDetailDTO>
    {
        /// <summary>
        /// Processes codes in batches of 50, calling the local delegate once per batch. codes must
        /// not be null, because codes.Count is read in the loop header; an empty list only writes
        /// the start and end log lines. An exception in one batch is rethrown and stops the loop,
        /// so batches already processed stay saved and later batches are never run.
        /// </summary>
        public void UpdateDistributionSaleVoucherInfo(List<string> codes, DistributionUpdateBackVoucherEntity distributionInfo)
        {
            ILog log = LogManager.GetLogger("SaleOrderBP_DistributionMode");
            log.Warn("更新销售订单自配送回写开始！");
            log.Warn("销售出库单回写此次是否为重试：" + distributionInfo.IsRetry);
            // The services and the route, driver and vehicle lookups are resolved once, before
            // batching, because the same ids from distributionInfo apply to every order in every
            // batch.
            IRoutePlan routePlanService = ServiceFactory.getService() as IRoutePlan;
            IPersonService personService = ServiceFactory.getService() as IPersonService;
            ITruckService truckService = ServiceFactory.getService() as ITruckService;

            IVoucherTypeService voucherTypeService = (ServiceFactory.getService() as IVoucherTypeService);
            voucherTypeService.IsNeedAudit(Ufida.T.PU.Interface.SCMVoucherType.SA03.Code);

            // A lookup that returns null or a disabled record leaves the matching fields unchanged
            // on each order, even when a non-zero id was sent.
            RoutePlanDTO routePlan = routePlanService.FindByIdNoAuth(distributionInfo.DistributionLineId);
            Ufida.T.AA.DTO.PersonDTO personDTO = ((Ufida.T.BAP.Base.IEntityFindService<PersonDTO>)personService).FindByIdNoAuth(distributionInfo.EmployeeId);
            Ufida.T.AA.DTO.TruckDTO truckDTO = ((Ufida.T.BAP.Base.IEntityFindService<TruckDTO>)truckService).FindByIdNoAuth(distributionInfo.VehicleId);

            // Handles one batch. It captures log, the services, the looked-up DTOs and
            // distributionInfo, so every batch writes the same values.
            Action<IList<string>> BatchUpdateDistributionSaleVoucherInfo = delegate (IList<string> partCodes) {
                try
                {
                    // Each code is wrapped in quotes with embedded quotes doubled, e.g. A1 and O'K
                    // become 'A1','O''K', giving the condition Code in('A1','O''K').
                    string tSaleOrderIds = string.Join(",", partCodes.Select(item => "'" + item?.Replace("'", "''") + "'"));
                    string tConditionStr = @" Code in(" + tSaleOrderIds + ")";
                    IList list = FindList(tConditionStr);
                    // When no orders match, the batch returns before the delivery, dispatch and
                    // status-sync calls, so those services are not updated for this batch.
                    if (list == null || list.Count < 1)
                        return;
                    SaleOrderDTO dto = null;
                    // The accounting option is read once per batch and compared only in the
                    // business-type check further down.
                    string transportbasis = SCMOption.GetAccValue("LM", "DistributionBasis");
                    // Groups orders by their (old status, new status) pair, so each distinct
                    // transition is sent once with all its order IDs.
                    Dictionary<string, DistributionLogisticsStatusSyncB2B> syncDic = new Dictionary<string, DistributionLogisticsStatusSyncB2B>();
                    foreach (var dr in list)
                    {
                        dto = dr as SaleOrderDTO;
                        log.Warn("更新销售订单--自配送的单号为：" + dto.Code+ "！");
                        // isMustupdate turns on clearing. When a value in distributionInfo is
                        // empty or "0", the stored field is cleared only if its name is in
                        // MustUpdateField; otherwise the stored value is kept.
                        bool isMustupdate = false;
                        if (dto != null)
                        {
                            // Orders in any other distribution mode are left untouched here, but
                            // their codes are still passed to the downstream services after the
                            // loop.
                            if (dto.DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id)//只回写自配送模式的数据
                            {
                                log.Warn("更新自配送回写："+AjaxPro.JavaScriptSerializer.SerializeCustomObject(distributionInfo));
                                if(distributionInfo.MustUpdateField!=null&& distributionInfo.MustUpdateField.Count() > 0)
                                {
                                    isMustupdate = true;
                                }
                                // The key uses the order's status before it is overwritten below,
                                // so this grouping has to come first.
                                var key = DistributionLogisticsStatusSyncB2B.GetKey(dto.LogisticsStatus, distributionInfo.TCLogisticsStatus);
                                if (!syncDic.ContainsKey(key))
                                {
                                    syncDic.Add(key, new DistributionLogisticsStatusSyncB2B
                                    {
                                        OrigLogisticsStatus = dto.LogisticsStatus,
                                        NewLogisticsStatus = distributionInfo.TCLogisticsStatus,
                                        VoucherIds = new List<object> { dto.ID }
                                    });
                                }
                                else
                                {
                                    syncDic[key].VoucherIds.Add(dto.ID);
                                }
                                dto.LogisticsStatus = distributionInfo.TCLogisticsStatus ?? dto.LogisticsStatus;
                                // A non-null status also recomputes
                                // SelfDistributionVoucherDisabled from the helper. A null status
                                // that is listed in MustUpdateField clears both the status and the
                                // flag.
                                if (distributionInfo.TCLogisticsStatus != null)
                                {
                                    dto.LogisticsStatus = distributionInfo.TCLogisticsStatus;
                                    if (SCMTransportDistributionHelper.CanNotDeleteUnauditByLogisticsStatus(dto.LogisticsStatus.Id))
                                    {
                                        dto.SelfDistributionVoucherDisabled = true;
                                    }
                                    else
                                    {
                                        dto.SelfDistributionVoucherDisabled = false;
                                    }
                                }
                                else if (isMustupdate&& distributionInfo.MustUpdateField.IndexOf("TCLogisticsStatus") > -1)
                                {
                                    dto.SelfDistributionVoucherDisabled = false;
                                    dto.LogisticsStatus = null;
                                }
                                // An empty id or "0" counts as no value. A real id is applied only
                                // when the pre-loaded route exists and is not disabled.
                                if (!string.IsNullOrEmpty(distributionInfo.DistributionLineId) && distributionInfo.DistributionLineId != "0")
                                {
                                    log.Warn("更新自配送回写：路线ID：" + distributionInfo.DistributionLineId);
                                    if (routePlan != null && !routePlan.IsDisable)
                                    {
                                        dto.IdDistributionLine = distributionInfo.DistributionLineId;
                                        dto.DistributionLine = routePlan;
                                    }
                                }
                                else
                                {
                                    if (isMustupdate && distributionInfo.MustUpdateField.IndexOf("DistributionLineId") > -1)
                                    {
                                        if (string.IsNullOrEmpty(distributionInfo.DistributionLineId) || distributionInfo.DistributionLineId == "0")
                                        {
                                            dto.IdDistributionLine = null;
                                            dto.DistributionLine = null;
                                        }
                                    }
                                }

                                log.Warn("更新自配送回写：司机送货人：" + distributionInfo.EmployeeId);
                                // Same rule as the route: a real employee id is applied only for
                                // an enabled person, and an empty or "0" id clears the send person
                                // only when EmployeeId is listed.
                                if (!string.IsNullOrEmpty(distributionInfo.EmployeeId) && distributionInfo.EmployeeId != "0")
                                {
                                    if (personDTO != null && !personDTO.Disabled)
                                    {
                                        dto.IdSendPerson = distributionInfo.EmployeeId;
                                        dto.SendPerson = personDTO;
                                    }
                                }
                                else
                                {
                                    if (isMustupdate && distributionInfo.MustUpdateField.IndexOf("EmployeeId") > -1)
                                    {
                                        if (string.IsNullOrEmpty(distributionInfo.EmployeeId) || distributionInfo.EmployeeId == "0")
                                        {
                                            dto.IdSendPerson = null;
                                            dto.SendPerson = null;
                                        }
                                    }
                                }

                                // A non-empty phone overwrites the stored one. An empty phone sets
                                // it to "" only when EmployeeMobile is listed, matched here with
                                // Contains instead of IndexOf.
                                if(!string.IsNullOrEmpty(distributionInfo.EmployeeMobile))
                                {
                                    dto.TransDriverPhone = distributionInfo.EmployeeMobile;
                                }
                                else if (distributionInfo.MustUpdateField!=null)
                                {
                                    if(distributionInfo.MustUpdateField.Contains("EmployeeMobile"))
                                    {
                                        dto.TransDriverPhone = "";
                                    }
                                }

                                log.Warn("更新自配送回写：车辆：" + distributionInfo.VehicleId);
                                // Same rule for the vehicle: it is applied only when the truck was
                                // found and is enabled.
                                if (!string.IsNullOrEmpty(distributionInfo.VehicleId) && distributionInfo.VehicleId != "0")
                                {
                                    if (truckDTO != null && !truckDTO.Disabled)
                                    {
                                        dto.IdTransVehicle = distributionInfo.VehicleId;
                                        dto.TransVehicle = truckDTO;
                                    }
                                }
                                else
                                {
                                    if (isMustupdate && distributionInfo.MustUpdateField.IndexOf("VehicleId") > -1)
                                    {
                                        if (string.IsNullOrEmpty(distributionInfo.VehicleId) || distributionInfo.VehicleId == "0")
                                        {
                                            dto.IdTransVehicle = null;
                                            dto.TransVehicle = null;
                                        }
                                    }
                                }

                                log.Warn("更新自配送回写：派车人：" + distributionInfo.SendCarer?.ToString());
                                // SendCarer is treated as absent when it is null, an empty string,
                                // equal to 0, or converts to "0", so both a numeric 0 and a string
                                // "0" fall to the clearing branch. Unlike the other ids, the
                                // person is looked up per order.
                                if (distributionInfo.SendCarer != null && !string.IsNullOrEmpty(distributionInfo.SendCarer.ToString()) && !distributionInfo.SendCarer.Equals(0) && Convert.ToString(distributionInfo.SendCarer) != "0")
                                {
                                    var person = ((Ufida.T.BAP.Base.IEntityFindService<PersonDTO>)personService).FindByIdNoAuth(distributionInfo.SendCarer);
                                    if (person != null && !person.Disabled)
                                    {
                                        dto.IdCarDispatcher = distributionInfo.SendCarer;
                                        dto.CarDispatcher = person;
                                    }
                                }
                                else
                                {
                                    if (isMustupdate && distributionInfo.MustUpdateField.IndexOf("SendCarer") > -1)
                                    {
                                        if (distributionInfo.SendCarer == null || string.IsNullOrEmpty(distributionInfo.SendCarer.ToString()) || distributionInfo.SendCarer.Equals(0) || Convert.ToString(distributionInfo.SendCarer) == "0")
                                        {
                                            dto.IdCarDispatcher = null;
                                            dto.CarDispatcher = null;
                                        }
                                    }
                                }

                                {
                                    // Each of the four times is assigned from distributionInfo
                                    // unconditionally. DateTime.MinValue is turned into null only
                                    // when that field name is listed in MustUpdateField.
                                    dto.DispatchTime = distributionInfo.SendCarDate;
                                    if (isMustupdate && distributionInfo.MustUpdateField.IndexOf("SendCarDate") > -1)
                                    {
                                        if (distributionInfo.SendCarDate == DateTime.MinValue)
                                        {
                                            dto.DispatchTime = null;
                                        }
                                    }
                                }
                                {
                                    dto.EntruckingTime = distributionInfo.LoadCarDate;
                                    if (isMustupdate && distributionInfo.MustUpdateField.IndexOf("LoadCarDate") > -1)
                                    {
                                        if (distributionInfo.LoadCarDate == DateTime.MinValue)
                                        {
                                            dto.EntruckingTime = null;
                                        }
                                    }
                                }
                                {
                                    dto.DeliveryTime = distributionInfo.DeliverDate;
                                    if (isMustupdate && distributionInfo.MustUpdateField.IndexOf("DeliverDate") > -1)
                                    {
                                        if (distributionInfo.DeliverDate == DateTime.MinValue)
                                        {
                                            dto.DeliveryTime = null;
                                        }
                                    }
                                }
                                {
                                    dto.BackToWarehouseTime = distributionInfo.BackToWarehouseTime;
                                    if (isMustupdate && distributionInfo.MustUpdateField.IndexOf("BackToWarehouseTime") > -1)
                                    {
                                        if (distributionInfo.BackToWarehouseTime == DateTime.MinValue)
                                        {
                                            dto.BackToWarehouseTime = null;
                                        }
                                    }
                                }

                                // For business type "66", option value "43", voucher state "181"
                                // and a new status of Recieved, BackToWarehouseTime is cleared,
                                // overriding the value assigned just above.
                                if (dto.IdbusinessType.ToStr() == "66" && transportbasis == "43" && dto.VoucherState.Id == "181" && distributionInfo.TCLogisticsStatus == SCMEnum.LogisticsStatus.Recieved)
                                {
                                    dto.BackToWarehouseTime = null;
                                }

                                if (isMustupdate && distributionInfo.MustUpdateField.IndexOf("DeliverDate") > -1)
                                {
                                    if (distributionInfo.DeliverDate == DateTime.MinValue)
                                    {
                                        dto.DeliveryTime = null;
                                    }
                                }

                                // Names are joined with commas, e.g. ["A","B"] becomes "A,B". An
                                // empty or null list clears the field only when EmployeeNames is
                                // listed.
                                if (distributionInfo.EmployeeNames != null && distributionInfo.EmployeeNames.Count > 0)
                                {
                                    dto.DriversName = string.Join(",", distributionInfo.EmployeeNames);
                                }
                                else if (distributionInfo.MustUpdateField != null)
                                {
                                    if (distributionInfo.MustUpdateField.Contains("EmployeeNames"))
                                    {
                                        dto.DriversName = string.Empty;
                                    }
                                }
                                // Same rule for vehicle names, cleared only when VehicleNames is
                                // listed.
                                if (distributionInfo.VehicleNames != null && distributionInfo.VehicleNames.Count > 0)
                                {
                                    dto.VehiclesName = string.Join(",", distributionInfo.VehicleNames);
                                }
                                else if (distributionInfo.MustUpdateField != null)
                                {
                                    if (distributionInfo.MustUpdateField.Contains("VehicleNames"))
                                    {
                                        dto.VehiclesName = string.Empty;
                                    }
                                }

                                // Rebuilds the multi-driver rows from DriverVehicleAppls, which
                                // must not be null. Every existing row is marked Deleted but kept
                                // in the list, and the new rows are appended as New, so one
                                // multilayer save removes the old rows and inserts the new ones.
                                List<DistributionMultiDriverDTO> addMultiDriverList = new List<DistributionMultiDriverDTO>();
                                distributionInfo.DriverVehicleAppls.ForEach(dt =>
                                {
                                    var addDetailDTO = new DistributionMultiDriverDTO();
                                    addDetailDTO.IdTransDriver = dt.EmployeeId;
                                    addDetailDTO.IdTransVehicle = dt.VehicleId;
                                    addDetailDTO.IdSaleOrderDTO = dto.ID;
                                    addDetailDTO.Status = DTOStatus.New;
                                    addMultiDriverList.Add(addDetailDTO);
                                });
                                dto.MultiDrivers.ForEach(dy =>
                                {
                                    dy.Status = DTOStatus.Deleted;
                                });
                                dto.MultiDrivers = dto.MultiDrivers.Concat(addMultiDriverList).ToList();

                                // ShiftNumber and DriverCount are always overwritten, even with
                                // empty incoming values.
                                dto.ShiftNumber = distributionInfo.ShiftNumber;
                                dto.DriverCount = distributionInfo.DriverCount;

                                // Marks the header Updated so SaveMultilayer saves it together
                                // with its child rows. Each order is saved on its own inside the
                                // loop.
                                dto.Status = DTOStatus.Updated;
                                DTOPersister.SaveMultilayer(dto);
                            }
                        }
                    }
                    (ServiceFactory.getService() as ISaleDeliveryService).UpdateBackDistributionSaleVoucherInfo(partCodes, distributionInfo);
                    (ServiceFactory.getService() as ISaleDispatch).UpdateBackDistributionSaleVoucherInfo(partCodes, distributionInfo);

                    // Sends one status-sync call per distinct old/new pair collected in syncDic.
                    ITransportDistribution transportDistribution = ServiceFactory.getService() as ITransportDistribution;
                    syncDic.ForEach((item) =>
                    {
                        transportDistribution.DeliveryStatusToB2B(item.Value);
                    });
                }
                catch (Exception e)
                {
                    // On failure the error is logged. On a first attempt (IsRetry false) the
                    // batch's codes are stored in the retry table, and then the exception is
                    // rethrown to the caller.
                    log.Warn("销售订单自配送回写：SaleOrderBP.BatchUpdateDistributionSaleVoucherInfo()执行异常，ex.Message=" + e.Message + "，ex.StackTrace=" + e.StackTrace);
                    if (!distributionInfo.IsRetry)
                    {
                        (ServiceFactory.getService() as ITransportDistribution).InsertUpdateBackReTryTable(partCodes.ToList());
                    }
                    throw e;
                }
            };
            // n counts from 1, and a batch is flushed when n is a multiple of 50 or is the last
            // index. For example, 120 codes give batches of 50, 50 and 20.
            List<string> processCode = new List<string>();
            for (int n = 1; n <= codes.Count; n++)
            {
                int yu = n % 50;
                processCode.Add(codes[n - 1]);
                if (yu == 0 || n == codes?.Count)
                {
                    // 调用方法对之前的processCode执行分页回传数据
                    BatchUpdateDistributionSaleVoucherInfo(processCode);
                    // The same list instance is reused; it is cleared after each batch call
                    // returns so the next batch starts empty.
                    processCode.Clear();
                }
            }
            log.Warn("更新销售订单自配送回写结束！");
        }

        /// <summary>
        /// 回写订单
        /// </summary>
        /// <param name="code"></param>
        /// <param name="guid"></param>
        public void UpdateDistributionDeliveryPhoto(string code, string guid)
        {
            // Stores the photo value only on a self-distribution order. An unknown code or any
            // other mode does nothing.
            SaleOrderDTO dto = this.Be.FindByCode(code);
            if (dto != null)
            {
                if (dto.DistributionMode?.Id == SCMEnum.DistributionMode.SelfDistribution.Id)//只回写自配送模式的数据
                {
                    dto.DeliveryPhoto = guid;
                    DTOPersister.Update(dto);
                }
            }
        }
        /// <summary>
        /// Returns the stored photo value, or null when the order is missing or has no value. No
        /// distribution-mode check is made here.
        /// </summary>
        public string GetDistributionDeliveryPhoto(string code)
        {
            SaleOrderDTO dto = this.Be.FindByCode(code);
            if (dto != null)
            {
                if (!String.IsNullOrEmpty(dto.DeliveryPhoto))
                {
                    return dto.DeliveryPhoto;
                }
            }
            return null;
        }

        /// <summary>
        /// 生成一张红字销售订单
        /// </summary>
        /// <param name="Param"></param>
        /// <returns></returns>
        public object GetReturnOrderRelationConvert(string Param)
        {
            // Param is the JSON of the edited red order; its ReturnOrderRelationID holds the id of
            // the original order it comes from.
            SaleOrderDTO redDto = AjaxPro.JavaScriptDeserializer.DeserializeFromJson<SaleOrderDTO>(Param);
            SaleOrderDTO redOrigDto = this.FindById(redDto.ReturnOrderRelationID);
            //获取是否能收红
            if (!SCMTransportDistributionHelper.AppCanReceiveRejection(redOrigDto))
                throw new Exception("单据已修改，请退出当前页刷新后重试");

            // Detail IDs the caller removed are collected before branching; only the update path
            // uses them.
            List<string> deletedRedSaleOrderDetailId = SCMTransportDistributionHelper.GetDeletedRedVoucherDetailId(redDto.SaleOrderDetails);

            //判断是不是App来源
            if (redOrigDto.IdbusinessType.ToStr() == "66")
            {
                // When the original order has business type "66", the existing red order is
                // updated and the method returns early.
                return GetReturnOrderRelationConvert__UpdateRedVoucher(redDto, redOrigDto, deletedRedSaleOrderDetailId);
            }
            // The create path marks the new order as a Return business type of kind MoneyInventory
            // and flags it as generated from a distributed blue order.
            BusiTypeDTO businesstype = BusinessType.Return;
            redDto.IdbusinessType = (businesstype as BusiTypeDTO).ID;
            redDto.BusinessType = businesstype;
            redDto.ReturnOrderType = ReturnOrderType.MoneyInventory;//退货单类型
            redDto.IdsourceVoucherType = "43";
            redDto.IsDistributionBlueGenRed = true;
            //填充司机数据
            redDto.DriversName = redOrigDto.DriversName;
            redDto.DriverCount = redOrigDto.DriverCount;
            redDto.VehiclesName = redOrigDto.VehiclesName;
            redDto.MultiDrivers = redOrigDto.MultiDrivers;

            //填充来源单据信息
            redDto.SourceVoucherId = redOrigDto.ID;
            redDto.SourceVoucherCode = redOrigDto.Code;
            redDto.IdsourceVoucherType = "43";
            redDto.SourceVoucherType = SCMVoucherType.GetVoucherType(SCMVoucherType.SA03.Code);

            // Every detail is pointed at the original order as its source, and its BOM fields are
            // cleared through the helper.
            foreach (SaleOrderDetailDTO detail in redDto.SaleOrderDetails)
            {
                detail.SourceVoucherCode = redOrigDto.Code;
                detail.SourceVoucherId = redOrigDto.ID;
                SCMTransportDistributionHelper.ClearBOMField(detail);
            }

            //新建一张红字单据
            SaleOrderDTO dtoOk = (ServiceFactory.getService() as IMBSaleOrderService).CreateYYSaleOrder(redDto);
            // 更新关联字段
            redOrigDto.ReturnOrderRelationID = dtoOk.ID;

            DTOPersister.Update(redOrigDto);

            // 判断是不是同步审核
            if (!voucherTypeService.IsNeedAudit(SCMVoucherType.SA03.Code))
            {
                SCMTransportDistributionHelper.SetAppGenRedVoucher(dtoOk, true);
                TransportDistributionGenVoucherSv.GenVoucher(dtoOk);
            }

            // The details are cleared from the new order before it is passed to
            // AfterSignGenPaymentRecord.
            dtoOk.SaleOrderDetails.Clear();

            transportDistribution.AfterSignGenPaymentRecord(dtoOk);
            //计算得出实际金额
            decimal? realAmount = null;
            //负数的absTaxAmount + 红单的TaxAmount = 实际回款金额
            
            {
                // The amount is (original TaxAmount − EarnestMoney) + red TaxAmount, e.g. 1000 −
                // 200 + (−150) = 650. A null operand makes the result null.
                decimal? subtract = redOrigDto.TaxAmount - redOrigDto.EarnestMoney;
                decimal? plus = dtoOk.TaxAmount;
                realAmount = subtract + plus;
                var obj = new
                {
                    id = dtoOk.ID,
                    code = dtoOk.Code,
                    price = realAmount,
                    returnOrderInfo = SCMTransportDistributionHelper.GetSignCountInfo(redOrigDto.IdSendPerson, redOrigDto.Idcustomer)
                };
                return obj;
            }
        }

        /// <summary>
        /// Update path for an existing red order. __method marks the red order and all details
        /// Updated, marks details whose ID is in the removed list as Deleted, and saves the order.
        /// </summary>
        private object GetReturnOrderRelationConvert__UpdateRedVoucher(SaleOrderDTO redDto, SaleOrderDTO redOrigDto, List<string> deletedRedSaleOrderDetailId)
        {
            void __method()
            {
                redDto.Status = DTOStatus.Updated;
                redDto.IsBackgroundHandleSuccess = true;
                foreach (SaleOrderDetailDTO detail in redDto.SaleOrderDetails)
                {
                    detail.Status = DTOStatus.Updated;
                    // IDs are compared as strings, so detail.ID.ToString() must match the format
                    // returned by the helper.
                    if (deletedRedSaleOrderDetailId.Contains(detail.ID.ToString()))
                    {
                        detail.Status = DTOStatus.Deleted;
                    }
                }
                DTOPersister.Update(redDto);
            }

            //未审核
            if (redOrigDto.VoucherState.Id != "189")
            {
                // For any voucher state other than "189" the edit is always saved.
                __method();
            }
            else
            {
                //无须审核 且 无执行单
                if (!IsSaleOrderNeedAudit && !GetSaleOrderExecution(redOrigDto).ContainsValue(true))
                {
                    // In state "189" the edit is saved only when orders need no audit and no
                    // execution entry is true.
                    __method();
                }

                // In state "189" voucher generation is attempted even when the edit was not saved.
                // Generation errors are logged and swallowed, so the result object is still
                // returned.
                SCMTransportDistributionHelper.SignedCanGenVoucher(redOrigDto);
                var tTransportDistributionGenVoucherSv = ServiceFactory.getService() as ITransportDistributionGenVoucher;
                try
                {
                    tTransportDistributionGenVoucherSv.GenVoucher(redOrigDto);
                }
                catch(Exception ex)
                {
                    LogManager.GetLogger("SaleOrderBP").Warn("自配送红订单生单异常，ex.Message=" + ex.Message + "，ex.StackTrace" + ex.StackTrace);
                }
            }

            // Returns the original order's id and code, with the amount taken from
            // GetRealTotalAmount instead of the create path's arithmetic.
            var obj = new
            {
                id = redOrigDto.ID,
                code = redOrigDto.Code,
                price = SCMTransportDistributionHelper.GetRealTotalAmount(redOrigDto),
                returnOrderInfo = SCMTransportDistributionHelper.GetSignCountInfo(redOrigDto.IdSendPerson, redOrigDto.Idcustomer)
            };
            return obj;
        }


        /// <summary>
        /// Sets status and times with one SQL statement, bypassing the DTO layer. TCLogisticsStatus's
        /// Id is inlined unquoted; a null TCLogisticsStatus keeps each order's status. The helper's
        /// time fragment sits between the SET list and the WHERE clause.
        /// </summary>
        private void UpdateLogisticsDistributionSaleVoucherInfo(List<string> codeList, DistributionUpdateBackVoucherEntity distributionInfo)
        {
            ILog log = LogManager.GetLogger("SaleOrderBP_DistributionMode");
            // A null or empty list returns before any SQL is built.
            if (codeList == null || codeList.Count < 1)
                return;
            log.Warn("自配送回写下游单据开始--自配送的单号为：" + string.Join(",", codeList) + "！");

            DBSession tSession = DBSessionFactory.getDBSession();
            // For codes X1 and X2 with a status Id of 3, this produces UPDATE dbo.SA_SaleOrder SET
            // LogisticsStatus=3 plus the time fragment, followed by WHERE code IN('X1','X2').
            string sql = $@"UPDATE dbo.SA_SaleOrder SET LogisticsStatus={distributionInfo.TCLogisticsStatus?.Id ?? "LogisticsStatus"}" + Ufida.T.SCM.Base.SCMTransportDistributionHelper.GetDistributionTime(distributionInfo) + $@" WHERE code IN({string.Join(",", codeList.Select(item => "'" + item?.Replace("'", "''") + "'"))})";
            tSession.executeNonQuery(sql);

            log.Warn("自配送回写下游单据结束！");
        }

        /// <summary>
        /// Finds orders whose SourceVoucherCode is in the given codes, keeps the self-distribution
        /// orders that have a code, updates them through one SQL statement, and forwards their
        /// codes to the delivery and dispatch services. It returns at once on null or empty input
        /// or a null distributionInfo.
        /// </summary>
        public void UpdateBackDistributionSaleVoucherInfo(IList<string> sourceVoucherCodes, DistributionUpdateBackVoucherEntity distributionInfo)
        {
            if (sourceVoucherCodes == null || sourceVoucherCodes.Count < 1 || distributionInfo == null)
                return;
            // Each code is escaped and the whole list is wrapped in quotes, e.g. A and B become
            // 'A','B'.
            string tSaleOrderIds = "'" + string.Join("','", sourceVoucherCodes.Select(item => item?.Replace("'", "''"))) + "'";

            string tConditionStr = @"SourceVoucherCode in(" + tSaleOrderIds + @") ";
            IList list = FindList(tConditionStr);
            if (list == null || list.Count < 1)
                return;
            List<string> processList = new List<string>();
            SaleOrderDTO dto = null;
            foreach (var dr in list)
            {
                dto = dr as SaleOrderDTO;
                if (dto != null)
                {
                    if (dto.DistributionMode?.Id != SCMEnum.DistributionMode.SelfDistribution.Id)
                        continue;
                    if (!string.IsNullOrEmpty(dto.Code))
                    {
                        processList.Add(dto.Code);
                    }
                }
            }
            // Called even when processList is empty; the callee then returns without running SQL,
            // and the downstream calls below are skipped.
            UpdateLogisticsDistributionSaleVoucherInfo(processList, distributionInfo);
            if (processList.Count > 0)
            {
                (ServiceFactory.getService() as ISaleDeliveryService).UpdateBackDistributionSaleVoucherInfo(processList, distributionInfo);
                (ServiceFactory.getService() as ISaleDispatch).UpdateBackDistributionSaleVoucherInfo(processList, distributionInfo);
            }
        }
     }
    }
