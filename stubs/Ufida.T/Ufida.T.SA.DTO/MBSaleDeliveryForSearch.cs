// Stand-in for Ufida.T.SA.DTO.MBSaleDeliveryForSearch, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBSaleDeliveryForSearch
    {
        public SaleDeliveryDetailListEntity ConvertFromDTO(object saleInvoiceDTO)
        {
            throw new NotImplementedException();
        }

        public void SetRefPrice(object soDeliveryDTO)
        {
            throw new NotImplementedException();
        }

        public void GetDetailAvailable(string iD, out object dto)
        {
            throw new NotImplementedException();
        }

        /// <summary>The delivery of the id for the mobile card, as MBSaleOrderBP.GetDetailAvailable reads an order: through
        /// the delivery service, each line with its inventory and unit; a delivery that isn't there is refused.</summary>
        public void GetDetailAvailable(string iD, out SaleDeliveryDTO dto)
        {
            dto = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SA.Interface.ISaleDeliveryService>().FindById(iD);
            if (dto == null) throw new Ufida.T.EAP.ErrorInfo.BusinessException("SA_MB00012");
            var inventories = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.IInventoryService>();
            var units = Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.AA.Interface.IUnitService>();
            foreach (SaleDeliveryDetailDTO detail in dto.SaleDeliveryDetails)
            {
                if (detail.Inventory == null) detail.Inventory = inventories.FindById(detail.Idinventory);
                if (detail.Unit == null) detail.Unit = units.FindById(detail.Idunit);
            }
        }
    }
}
