// Stand-in for Ufida.T.SA.DTO.AbstactUpdateBackByNoSourceRelation, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class AbstactUpdateBackByNoSourceRelation
    {
        public static void UpdateBackInventory(object p0, object saleDeliveryDTO, string p2)
        {
            throw new NotImplementedException();
        }

        protected virtual void Create(SaleDeliveryDTO dto)
        {
            throw new NotImplementedException();
        }

        protected virtual void Delete(SaleDeliveryDTO dto)
        {
            throw new NotImplementedException();
        }

        protected virtual void Update(SaleDeliveryDTO oldDto, SaleDeliveryDTO newDto)
        {
            throw new NotImplementedException();
        }
    }
}
