// Stand-in for Ufida.T.SA.DTO.GetLogisticsVoucherCodeProcessor, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    /// <summary>The code of the logistics voucher made from an order or a delivery (the logistics module's, which isn't
    /// here): none (empty) where the logistics module is off, as the given SQL then leaves LM_Delivery_b alone.</summary>
    public class GetLogisticsVoucherCodeProcessor
    {
        public dynamic Execute(SaleOrderDTO saleOrderDTO)
        {
            return Code();
        }

        public object Execute(SaleDeliveryDTO dto)
        {
            return Code();
        }

        private static string Code()
        {
            if (Ufida.T.SCM.Base.SCMOption.IsLMEnable) throw new NotImplementedException();
            return string.Empty;
        }
    }
}
