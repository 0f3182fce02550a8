// Stand-in for Ufida.T.SA.DTO.UpdateBackBySaleDeliveryHolderFactory, which no part holds: the holder that writes a delivery's lines back to their source vouchers, by the source's voucher type.
using System;

namespace Ufida.T.SA.DTO
{
    public class UpdateBackBySaleDeliveryHolderFactory
    {
        public static readonly UpdateBackBySaleDeliveryHolderFactory Instance = new UpdateBackBySaleDeliveryHolderFactory();

        /// <summary>The holder for lines from vouchers of the type: sale orders (SA03) write back through the sale order service; other sources are not here.</summary>
        public IUpdateBack<SaleDeliveryDTO> Create(object sourceVoucherType, SaleDeliveryDTO saleDelivery)
        {
            if (Convert.ToString(((dynamic)sourceVoucherType).Code) != "SA03")
            {
                throw new NotSupportedException("No update-back of deliveries to " + ((dynamic)sourceVoucherType).Code);
            }
            return new UpdateBackSaleOrderBySaleDeliveryHolder();
        }
    }
}
