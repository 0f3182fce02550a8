// Stand-in for Ufida.T.SA.DTO.AbstactUpdateBackByNoSourceRelation, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class AbstactUpdateBackByNoSourceRelation
    {
        /// <summary>The goods' sold and returned counts: the holders' SQL reads the delivery tables, which the in-memory vouchers don't fill, so nothing is counted here.</summary>
        public static void UpdateBackInventory(object p0, object saleDeliveryDTO, string p2)
        {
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
