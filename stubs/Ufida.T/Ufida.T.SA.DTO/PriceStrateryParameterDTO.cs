// Stand-in for Ufida.T.SA.DTO.PriceStrateryParameterDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class PriceStrateryParameterDTO
    {
        public dynamic idInventory { get; set; }
        public dynamic idInventoryClass { get; set; }
        public dynamic idUnit { get; set; }
        public dynamic quantity { get; set; }
        public dynamic idPartnerClass { get; set; }
        public dynamic idCustomer { get; set; }
        public dynamic CustomerPriceGradeTag { get; set; }
        public dynamic CorpBrand { get; set; }
        public dynamic guidKey { get; set; }
        public dynamic idMarketingOrgan { get; set; }
        public object idDepartment { get; set; }
        public dynamic idWarehouse { get; set; }
        public dynamic idbatch { get; set; }
        public DateTime Voucherdate { get; set; }
    }
}
