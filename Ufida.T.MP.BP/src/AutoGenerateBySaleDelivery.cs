/*
 * Turns a saved sale delivery into a manufacture order and its follow-up vouchers. AutoCreate
 * collects the delivery's detail IDs and converts them into a new order with the converter
 * resolved for the SA04 voucher type. It then saves the order and asks the material-dispatch
 * service and then the product-receive service to generate vouchers from a clone of it. AutoDelete
 * finds the orders whose details reference the delivery ID, batch-deletes their receive and
 * dispatch vouchers, then reloads and deletes each order with flags set. AutoUpdate has an empty
 * body.
 */
using System;
using System.Collections;
using System.Collections.Generic;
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
using Ufida.T.SCM.DTO;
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
    public class AutoGenerateBySaleDelivery : IAutoGenerate
    {
        /// <summary>
        /// 生产加工单
        /// </summary>
        private ManufactureOrderBP manufactureOrderBP = new ManufactureOrderBP();

        /// <summary>
        /// Looked up through AAInforHelper on every read. AutoCreate reads it twice, once to pick
        /// the converter and once for the conversion call.
        /// </summary>
        protected VoucherTypeDTO SourceVoucherType
        {
            get
            {
                return AAInforHelper.GetVoucherTypeExt("SA04");
            }
        }

        /// <summary>
        /// 实现保存后的自动生成
        /// </summary>
        /// <param name="dto">触发自动生成的DTO，一般为原始单据DTO</param>
        public void AutoCreate(DTO dto)
        {
            // The converter is chosen by the source voucher type.
            ITransferToManufactureOrder service = ManufactureOrderConvertFactory.GetInstance(SourceVoucherType);
            // Extra values passed into the conversion; only a BusiTypeCode entry is set here.
            Dictionary<String, Object> relationDictionary = new Dictionary<String, Object>();
            relationDictionary.Add("BusiTypeCode", "PO01");//收发类别为 完工入库特殊

            SaleDeliveryDTO saleDelivery = dto as SaleDeliveryDTO;
            IList<Object> detailIds = new List<Object>();
            // Every delivery detail is passed on, with none filtered out here.
            foreach (SaleDeliveryDetailDTO sourceDetail in saleDelivery.SaleDeliveryDetails)
            {
                detailIds.Add(sourceDetail.ID);
            }

            // A blank order from the BP, marked IsReadOnly before the conversion fills it from the
            // detail IDs.
            ManufactureOrderDTO manufactureOrderDTO = manufactureOrderBP.GetInstance(null);
            manufactureOrderDTO.IsReadOnly = true;
            ManufactureOrderDTO mDto = service.ConvertFromSourceVoucherDetailIds(manufactureOrderDTO, SourceVoucherType, detailIds, relationDictionary);

            // A conversion that yields no detail rows saves nothing and generates no vouchers.
            if (mDto.ManufactureOrderDetails.Count > 0)
            {
                // Saved through CreateByCyvaRia, whereas the manufacture-order handler uses
                // CreateByAuto.
                ManufactureOrderDTO newDTO = manufactureOrderBP.CreateByCyvaRia(mDto);
                ManufactureOrderDTO mDTO = newDTO.Clone() as ManufactureOrderDTO;
                IList<ManufactureOrderDTO> list = new List<ManufactureOrderDTO>();
                list.Add(mDTO);


                // Dispatch is generated before receive, and each failure is wrapped in a
                // BusinessException that carries the original. A dispatch failure means the
                // receive step never runs.
                try
                {
                    //生成发料单
                    IMaterialDispatch dispatchService = ServiceFactory.getService() as IMaterialDispatch;
                    dispatchService.GenerateMaterialDispatchFromManufactureForCyvaRia(list, "67", null);
                }
                catch (Exception e)
                {
                    throw new BusinessException("MaterialDispatchException", "MaterialDispatchException", e);
                }

                //生成成品入库单
                try
                {
                    IProductReceive receiveService = ServiceFactory.getService() as IProductReceive;
                    receiveService.GenerateProductRecFromManufactureForCyvaRia(list, "03", null);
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
            // dto.ID is the delivery ID, matched against ManufactureOrderDetails.SaleDeliveryId.
            IList childList = GetManufactureOrderDTOList(dto.ID);
            IList<ManufactureOrderDTO> list = new List<ManufactureOrderDTO>();
            foreach (ManufactureOrderDTO manufactureOrder in childList)
            {
                ManufactureOrderDTO mo = ((ManufactureOrderDTO)manufactureOrder).Clone() as ManufactureOrderDTO;

                list.Add(mo);
            }
            // Receive vouchers go first, then dispatch vouchers, both built from clones, and all
            // before any order is deleted.
            IProductReceive productReceiveService = ServiceFactory.getService() as IProductReceive;
            productReceiveService.BatchDeleteProductReceiveVoucher(list);

            IMaterialDispatch materialDispatchService = ServiceFactory.getService() as IMaterialDispatch;
            materialDispatchService.BatchDeleteMaterialDispatchVoucher(list);

            // Each order found again is deleted on its own; if none are found, nothing is deleted.
            childList = GetManufactureOrderDTOList(dto.ID);//重新取一次，主要是取已审核的单据
            for (int i = 0; i < childList.Count; i++)
            {
                ManufactureOrderDTO childDTO = childList[i] as ManufactureOrderDTO;
                // Copies the caller's IsAutoUpdate value onto each order before it is deleted.
                childDTO.SetDynamicFieldValue("IsAutoUpdate", dto.GetDynamicFieldValue("IsAutoUpdate"));
                // Marks the delete as automatic for DeleteByCyvaRia.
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
        /// Returns the orders with any detail whose SaleDeliveryId equals the ID. BusiType is
        /// filled from IdBusiType when only the ID is loaded.
        /// </summary>
        private IList GetManufactureOrderDTOList(object sourcevoucherId)
        {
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

    }
}
