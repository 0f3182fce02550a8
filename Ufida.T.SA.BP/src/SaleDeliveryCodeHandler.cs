/*
 * Adds member integral for a sale delivery DTO only when SaleDelivery.HasAudit returns false,
 * using a fresh entity and BP per call.
 */
using Ufida.T.SA.DTO;
using Ufida.T.SCM.DTO;
using Ufida.T.SA.BE;

namespace Ufida.T.SA.BP
{
    public class SaleDeliveryCodeHandler
    {
        public void VoucherCodeHandler(SaleDeliveryDTO dto)
        {
            SaleDelivery be = new SaleDelivery();
            SaleDeliveryBP bp = new SaleDeliveryBP();
            if (!be.HasAudit(dto))
            {
                bp.AddMemberIntegral(dto);
            }
        }
    }
}
