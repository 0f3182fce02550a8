/*
 * Hands out the update-back handler for a voucher through a lazily created shared instance.
 */
using Ufida.T.SA.DTO;
using Ufida.T.EAP.Domains;
using Ufida.T.UA.SA;
using Ufida.T.EAP;


namespace Ufida.T.SA.BP
{
    using DTO = Ufida.T.EAP.Domains.DTO;
    public class SaleInvoiceUpdateSourceBackBPFactory
    {
        private static SaleInvoiceUpdateSourceBackBPFactory instance;
        public static SaleInvoiceUpdateSourceBackBPFactory Instance
        {
            get
            {
                // The instance is created on first access and reused afterwards.
                if (instance == null)
                {
                    instance = new SaleInvoiceUpdateSourceBackBPFactory();
                }
                return instance;
            }
        }

        /// <summary>
        /// Only a SaleInvoiceDTO gets a handler, a new SaleInvoiceUpdateSaleDeliveryBP on each
        /// call; any other voucher, or null, yields null.
        /// </summary>
        public IUpdateBack<SaleInvoiceDTO> Create(DTO voucherDTO)
        {
            if (voucherDTO is SaleInvoiceDTO)
            {
                return new SaleInvoiceUpdateSaleDeliveryBP();
            }
            return null;
        }
    }
}
