// Stand-in for the holder that writes a delivery's lines back to their sale orders, which no part holds: hands the delivery to the sale order service's UpdateBack (SaleOrderBP).
using Ufida.T.SA.Interface;

namespace Ufida.T.SA.DTO
{
    public class UpdateBackSaleOrderBySaleDeliveryHolder : IUpdateBack<SaleDeliveryDTO>
    {
        private static ISaleOrderService Orders
        {
            get { return Ufida.T.EAP.Aop.ServiceFactory.getService() as ISaleOrderService; }
        }

        /// <summary>Each line's relations to its source (an empty table where it has none).</summary>
        public void CreateSetSourceRelation(object saleDelivery)
        {
            foreach (SaleDeliveryDetailDTO detail in ((SaleDeliveryDTO)saleDelivery).SaleDeliveryDetails)
            {
                if (detail.SaleDeliverySourceRelations == null)
                {
                    detail.SaleDeliverySourceRelations = new System.Data.DataTable("SaleDeliverySourceRelations");
                }
            }
        }

        public void DeleteSetSourceRelation(object clone)
        {
            CreateSetSourceRelation(clone);
        }

        public void UpdateSetSourceRelation(object updateOldDTO, object saleDeliveryOldDTO)
        {
            CreateSetSourceRelation(updateOldDTO);
        }

        public void Create(object saleDelivery)
        {
            SaleDeliveryDTO delivery = (SaleDeliveryDTO)saleDelivery;
            Orders.UpdateBack(delivery, null, delivery.SourceVoucherType, "Create");
        }

        public void Delete(object saleDeliveryOldDTO)
        {
            SaleDeliveryDTO delivery = (SaleDeliveryDTO)saleDeliveryOldDTO;
            Orders.UpdateBack(null, delivery, delivery.SourceVoucherType, "Delete");
        }

        public void Update(object updateOldDTO, object oldDto)
        {
            SaleDeliveryDTO delivery = (SaleDeliveryDTO)updateOldDTO;
            Orders.UpdateBack(delivery, (SaleDeliveryDTO)oldDto, delivery.SourceVoucherType, "Update");
        }
    }
}
