// Stand-in for Ufida.T.MP.DTO.IntendSaleOrderDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class IntendSaleOrderDTO : Ufida.T.EAP.Domains.DTO
    {
        public new string ID { get { return base.ID; } set { base.ID = value; } }
        public string Auditor { get; set; }
        public dynamic VoucherState { get; set; }
        public new string Code { get { return base.Code; } set { base.Code = value; } }
        public dynamic BusiType { get; set; }
        public dynamic IdbusiType { get; set; }
        public dynamic DemandingDate { get; set; }
        public dynamic MarketingOrgan { get; set; }
        public dynamic IdmarketingOrgan { get; set; }
        public List<IntendSaleOrderDetailDTO> IntendSaleOrderDetails { get; set; }
        public bool IsModifiedCode { get; set; }
        public dynamic Department { get; set; }
        public dynamic Iddepartment { get; set; }
        public dynamic Project { get; set; }
        public dynamic Idproject { get; set; }
        public int PrintCount { get; set; }
        public dynamic Ts { get; set; }
        public dynamic VoucherDate { get; set; }

    }
}
