// Stand-in for Ufida.T.AA.DTO.PartnerDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.DTO
{
    public class PartnerDTO : Ufida.T.EAP.Domains.DTO
    {
        public dynamic ID { get; set; }
        public string Name { get; set; }
        public dynamic IdPmarketingOrgan { get; set; }

        public dynamic PartnerType { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public dynamic IdpartnerClass { get; set; }
        public dynamic PriceGrade { get; set; }
        public dynamic TaxRate { get; set; }
        public Ufida.T.SA.DTO.LogisticsNetworkDTO LogisticsNetwork { get; set; }
        public Ufida.T.EAP.Domains.EnumItem LogisticsSettleStyle { get; set; }

        public Ufida.T.EAP.Domains.DTO SaleDepartment { get; set; }
        public string Code { get; set; }
    }
}
