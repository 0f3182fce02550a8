/*
 * Handles the automatic follow-up work around a manufacture order. On create it saves a new order
 * from the incoming one, then asks the material-dispatch service and then the product-receive
 * service to generate vouchers from a clone of the saved order, logging the elapsed time of each
 * step. On delete it finds the orders whose details point at the given voucher ID, batch-deletes
 * the receive and dispatch vouchers for clones of them, then reloads the orders and deletes each
 * one flagged as automatic. The private BOM helpers share the bomDictionary cache. They fill a BOM
 * on each detail that has no material rows and report every detail lacking a BOM in one error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Ufida.T.EAP.Domains;
using Ufida.T.MP.DAO;
using Ufida.T.MP.DTO;
using Ufida.T.SM.VoucherSetting.DTO;
using Ufida.T.UA.MP;
using Ufida.T.UA.MP.ManufactureOrder.Convert;
using Ufida.T.SM.BP;
using Ufida.T.MP.BE;
using Ufida.T.SA.DTO;
using Ufida.T.PU.DTO;
using Ufida.T.PW.DTO;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Aop;
using Ufida.T.ST.Interface;
using Ufida.T.BAP.BusinessApplication;
using Ufida.T.BAP.BusinessApplication.Util;
using Ufida.T.SCM.DTO;
using System.Linq;
using Ufida.T.AA.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Logging;
using Ufida.T.UA.MP.ManufactureOrder;

namespace Ufida.T.MP.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;
    /// <summary>
    /// 移动APP自动生成事件处理类--生产加工单
    /// </summary>
    public class AutoGenerateByManufactureOrder : IAutoGenerate
    {
        /// <summary>
        /// 生产加工单
        /// </summary>
        private ManufactureOrderBP manufactureOrderBP = new ManufactureOrderBP();
        /// <summary>
        /// Logger used only for the elapsed-time warnings written by AutoCreate.
        /// </summary>
        ILog log = LogManager.GetLogger("AutoGenerateByManufactureOrder");

        /// <summary>
        /// BOM cache shared by GetBomInfo, which reads it first, and BuildMaterialsByDefaultBom,
        /// which adds to it through MPUaUtil.SetBomDictionary. It lives as long as this instance
        /// and nothing here clears it.
        /// </summary>
        Dictionary<Object, Object> bomDictionary = new Dictionary<Object, Object>();

        /// <summary>
        /// 实现保存后的自动生成
        /// </summary>
        /// <param name="dto">触发自动生成的DTO，一般为原始单据DTO</param>
        public void AutoCreate(DTO dto)
        {
            // Callers must pass a ManufactureOrderDTO, because the as-cast gives null for any
            // other DTO type.
            ManufactureOrderDTO mnoDto = dto as ManufactureOrderDTO;

            // An order with no detail rows saves nothing and generates no vouchers.
            if (mnoDto.ManufactureOrderDetails.Count > 0)
            {
                // The times are built from DateTime.Now ticks, and Duration makes the span
                // positive. For example, readings 12,000,000 ticks apart give 1,200 in
                // TotalMilliseconds, and that number is what gets logged.
                TimeSpan startTime = new TimeSpan(DateTime.Now.Ticks);
                ManufactureOrderDTO newDTO = manufactureOrderBP.CreateByAuto(mnoDto);
                TimeSpan endTime = new TimeSpan(DateTime.Now.Ticks);
                TimeSpan diff = endTime.Subtract(startTime).Duration();
                log.Warn(String.Format("生产加工单生成执行时间：{0}s", diff.TotalMilliseconds));
                // The services receive a one-item list holding a clone, not newDTO itself.
                ManufactureOrderDTO mDTO = newDTO.Clone() as ManufactureOrderDTO;
                IList<ManufactureOrderDTO> list = new List<ManufactureOrderDTO>();
                list.Add(mDTO);

                // Dispatch runs before receive. A failure in either step is rethrown as a
                // BusinessException with the original as its inner exception, and a dispatch
                // failure means the receive step never runs.
                try
                {
                    //生成发料单
                    TimeSpan mdStartTime = new TimeSpan(DateTime.Now.Ticks);
                    IMaterialDispatch dispatchService = ServiceFactory.getService() as IMaterialDispatch;
                    dispatchService.GenerateMaterialDispatchFromManufactureForCyvaRia(list, "67", null);
                    TimeSpan mdEndTime = new TimeSpan(DateTime.Now.Ticks);
                    TimeSpan mdDiff = mdEndTime.Subtract(mdStartTime).Duration();
                    log.Warn(String.Format("材料出库单生成执行时间：{0}s", mdDiff.TotalMilliseconds));
                }
                catch (Exception e)
                {
                    throw new BusinessException("MaterialDispatchException", "MaterialDispatchException", e);
                }

                //生成成品入库单
                try
                {
                    TimeSpan prStartTime = new TimeSpan(DateTime.Now.Ticks);
                    // The same parameterless getService call is cast to a different interface
                    // here; if the returned object does not implement IProductReceive, the as-cast
                    // gives null.
                    IProductReceive receiveService = ServiceFactory.getService() as IProductReceive;
                    receiveService.GenerateProductRecFromManufactureForCyvaRia(list, "03", null);

                    TimeSpan prEndTime = new TimeSpan(DateTime.Now.Ticks);
                    TimeSpan prDiff = prEndTime.Subtract(prStartTime).Duration();
                    log.Warn(String.Format("产成品入库单生成执行时间：{0}s", prDiff.TotalMilliseconds));
                }
                catch (Exception e)
                {
                    throw new BusinessException("ProductReceiveException", "ProductReceiveException", e);
                }
            }
        }

        /// <summary>
        /// 删除触发对象关联自动生成内容
        /// 在触发对象删除时，找到所有关联的自动生成对象执行删除操作
        /// </summary>
        /// <param name="dto">要删除的触发对象DTO</param>
        public void AutoDelete(DTO dto)
        {
            // dto.ID is matched against ManufactureOrderDetails.SaleDeliveryId, so every order
            // with at least one detail pointing at it is returned.
            IList childList = GetManufactureOrderDTOList(dto.ID);
            IList<ManufactureOrderDTO> list = new List<ManufactureOrderDTO>();
            // The batch deletes get clones, so the loaded instances themselves are never handed to
            // those services.
            foreach (ManufactureOrderDTO manufactureOrder in childList)
            {
                ManufactureOrderDTO mo = ((ManufactureOrderDTO)manufactureOrder).Clone() as ManufactureOrderDTO;

                list.Add(mo);
            }
            // Receive vouchers are deleted first, then dispatch vouchers, and only after both are
            // the orders themselves deleted.
            IProductReceive productReceiveService = ServiceFactory.getService() as IProductReceive;
            productReceiveService.BatchDeleteProductReceiveVoucher(list);

            IMaterialDispatch materialDispatchService = ServiceFactory.getService() as IMaterialDispatch;
            materialDispatchService.BatchDeleteMaterialDispatchVoucher(list);

            childList = GetManufactureOrderDTOList(dto.ID);//重新取一次，主要是取已审核的单据
            // Each reloaded order is deleted on its own; an empty reload deletes nothing.
            for (int i = 0; i < childList.Count; i++)
            {
                ManufactureOrderDTO childDTO = childList[i] as ManufactureOrderDTO;
                // Passes the caller's IsAutoUpdate flag through and marks the delete as automatic,
                // so DeleteByCyvaRia can tell it apart from a manual delete.
                childDTO.SetDynamicFieldValue("IsAutoUpdate", dto.GetDynamicFieldValue("IsAutoUpdate"));
                childDTO.SetDynamicFieldValue("IsAutoDelete", true);
                manufactureOrderBP.DeleteByCyvaRia(childDTO);
            }
        }

        /// <summary>
        /// 更新触发对象关联自动生成
        /// </summary>
        /// <param name="newDto">更新后的触发对象DTO</param>
        /// <param name="oldDto">更新前的触发对象DTO</param>
        public void AutoUpdate(DTO newDto, DTO oldDto)
        {
        }

        /// <summary>
        /// Builds the filter from the ID's ToString text and loads matching orders through
        /// FindListNoAuth. For each order that has IdBusiType set but no BusiType object, it loads
        /// the object so later steps see it filled.
        /// </summary>
        private IList GetManufactureOrderDTOList(object sourcevoucherId)
        {
            // For example, an ID of 25 gives the condition
            // ManufactureOrderDetails.SaleDeliveryId=25.
            String condition = "ManufactureOrderDetails.SaleDeliveryId=" + sourcevoucherId.ToString();
            IList rn = manufactureOrderBP.FindListNoAuth("*", condition);
            for (int i = 0; i < rn.Count; i++)
            {
                ManufactureOrderDTO manufactureOrderDTO = rn[i] as ManufactureOrderDTO;
                //收发类别
                if (manufactureOrderDTO.IdBusiType != null && manufactureOrderDTO.BusiType == null)
                {
                    manufactureOrderDTO.BusiType = SCMAA.GetBusiTypeByID(manufactureOrderDTO.IdBusiType);
                }
            }
            return rn;
        }

        /// <summary>
        /// 根据默认bom设置加工单明细的bom
        /// </summary>
        /// <param name="dto"></param>
        private void BuildMaterialsByDefaultBom(ManufactureOrderDTO dto)
        {
            // Collects one formatted entry for each detail that needs a BOM but has none, and
            // throws them together after the loop. The user therefore sees every missing row at
            // once instead of only the first.
            StringBuilder sb = new StringBuilder();
            String resourceRow = BapResourceHelper.GetGlobalResourceText("MP", "MP_ManufactureOrderValidateBomForSaleDelivery_Row").ToString();
            foreach (ManufactureOrderDetailDTO detail in dto.ManufactureOrderDetails)
            {
                // Details that already have material rows are left untouched.
                if (detail.ManufactureOrderMaterialDetails.Count() == 0)
                {
                    BOMDTO defaultBomDTO = GetBomInfo(detail);
                    if (defaultBomDTO != null)
                    {
                        detail.Bom = defaultBomDTO;
                        detail.Idbom = defaultBomDTO.ID;//这里注意下字母大小写

                        Ufida.T.Process.Base.Request request = new Process.Base.Request();
                        request.Param["dto"] = detail;
                        request.Param["isMP"] = true;
                        // The expand-type processor gets the detail with Bom and Idbom already
                        // set, and with isMP set to true.
                        new Ufida.T.Process.Base.SetBomExpandTypeFromOptionProcessor().Execute(request);
                        //使用BOM中的工艺要求、图纸附件信息覆盖到车间订单上(投产自动生成时)
                        detail.BluePrint = defaultBomDTO.BluePrint;
                        detail.TechRequirements = defaultBomDTO.TechRequirements;
                    }
                    else
                    {
                        // The row shown to the user is Code parsed as an integer plus one. Code
                        // "2" shows as row 3, and a non-numeric Code leaves 0 from TryParse, so it
                        // shows as row 1.
                        int rowIndex = 0;
                        Int32.TryParse(detail.Code, out rowIndex);
                        rowIndex++;
                        sb.AppendFormat(resourceRow, rowIndex, detail.Inventory.Name);
                        // Skips the cache and user-defined-field steps, since there is no BOM to
                        // store or copy.
                        continue;
                    }
                    //设置bom字典
                    Ufida.T.UA.MP.MPUaUtil.SetBomDictionary(ref this.bomDictionary, detail, detail.Bom, "");
                    if (detail.Bom != null)
                    {
                        Ufida.T.SCM.Base.SCMUserDefineField.CopyBomDtoUserDefineDynamicPop(detail.Bom, detail, false);
                    }
                }
            }
            // TrimEnd drops the trailing ';' characters from the joined entries before they go
            // into the exception message.
            if (sb.Length > 0)
            {
                throw new BusinessException("MP_ManufactureOrderValidateBomForSaleDelivery", sb.ToString().TrimEnd(';'));
            }
        }

        /// <summary>
        /// 获取生产加工单生成的BOM
        /// </summary>
        /// <param name="manufactureOrderDetailDTO"></param>
        /// <returns></returns>
        private BOMDTO GetBomInfo(ManufactureOrderDetailDTO manufactureOrderDetailDTO)
        {
            // Tries the cache first and falls back to
            // MPUaUtil.GetBomByInventoryAndMustInputFreeitem only when the cache yields no BOMDTO.
            // A null result is what the caller reports as a missing BOM.
            BOMDTO bomDTO = null;
            Object dicBomObj = Ufida.T.UA.MP.MPUaUtil.GetBomFromDictionary(this.bomDictionary, manufactureOrderDetailDTO, "");
            if (dicBomObj != null && dicBomObj is BOMDTO)
            {
                bomDTO = dicBomObj as BOMDTO;
            }
            else
            {
                bomDTO = Ufida.T.UA.MP.MPUaUtil.GetBomByInventoryAndMustInputFreeitem(manufactureOrderDetailDTO);
            }
            return bomDTO;
        }

    }
}
