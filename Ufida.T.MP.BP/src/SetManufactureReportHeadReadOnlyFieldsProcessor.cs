/*
 * Copies the read-only head fields of a manufacturing report from a source DTO to a target DTO.
 * Order and sale order IDs and codes are copied directly. Workshop, partner, inventory and
 * customer are reloaded through their services using the ID read from the source, so the target
 * gets objects fetched by ID rather than the source's own. A reference whose source ID is null or
 * empty is skipped, and the target keeps its existing value.
 */
using System.Collections.Generic;

using Ufida.T.SCM.BusinessApplication.Processor;
using Ufida.T.MP.DTO;
using Ufida.T.SCM.Base;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.Aop;
using Ufida.T.AA.Interface;
using Ufida.T.SCM.DTO;
using Ufida.T.BAP.Base;
using Ufida.T.AA.DTO;

namespace Ufida.T.MP.BP
{
    /// <summary>
    /// 设置制造报工单表头只读映射字段值。
    /// </summary>
    public class SetManufactureReportHeadReadOnlyFieldsProcessor : BaseProcessor
    {
        public SetManufactureReportHeadReadOnlyFieldsProcessor(Dictionary<string, object> paramsDic) : base(paramsDic)
        { }

        public override void Execute()
        {
            RealExecute();
        }

        private void RealExecute()
        {
            ManufactureReportDTO billHead = paramsDic["source"] as ManufactureReportDTO;//原始DTO
            ManufactureReportDTO newBillHead = paramsDic["target"] as ManufactureReportDTO;//目的DTO

            newBillHead.ManufactureOrderId = billHead.ManufactureOrderId;
            newBillHead.ManufactureOrderCode = billHead.ManufactureOrderCode;
            newBillHead.SaleOrderId = billHead.SaleOrderId;
            newBillHead.SaleOrderCode = billHead.SaleOrderCode;

            // GetFieldValue reads the nested ID by path. A null ID and an ID whose text is empty
            // both skip the lookup.
            object workshopId = billHead.GetFieldValue("WorkShop.ID");
            if (workshopId != null && !string.IsNullOrEmpty(workshopId.ToString()))
            {
                IDepartmentService service = ServiceFactory.getService() as IDepartmentService;

                // The ID is set together with the object returned by FindById, so the two stay
                // matched.
                newBillHead.IdWorkShop = workshopId;
                newBillHead.WorkShop = service.FindById(workshopId);
            }

            object  Id = billHead.GetFieldValue("Partner.ID");
            if (Id != null && !string.IsNullOrEmpty(Id.ToString()))
            {
                IPartnerService service = ServiceFactory.getService() as IPartnerService;

                newBillHead.IdPartner = Id;
                newBillHead.Partner = service.FindById(Id);
            }
            object inventoryId = billHead.GetFieldValue("Inventory.ID");
            if (inventoryId != null && !string.IsNullOrEmpty(inventoryId.ToString()))
            {
                IInventoryService service = ServiceFactory.getService() as IInventoryService;

                newBillHead.Idinventory = inventoryId;
                newBillHead.Inventory = service.FindById(inventoryId);
            }
            object customerId = billHead.GetFieldValue("Customer.ID");
            if (customerId != null && !string.IsNullOrEmpty(customerId.ToString()))
            {
                // Customer is looked up through the partner service, the same service used for
                // Partner above.
                IPartnerService service = ServiceFactory.getService() as IPartnerService;

                newBillHead.Idcustomer = customerId;
                newBillHead.Customer = service.FindById(customerId);
            }
        }
    }
}
