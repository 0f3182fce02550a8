// Stand-in for Ufida.T.MP.DTO.IntendSaleOrderDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class IntendSaleOrderDTO : MRPDTO
    {
        public string Auditor { get; set; }
        public dynamic VoucherState { get; set; }
        public string Code { get; set; }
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

        private readonly Dictionary<string, object> dynamicFields = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The value set under the name (the card gives the saved voucher as "__old_dto__"); null where none is.</summary>
        public object GetDynamicFieldValue(string p0)
        {
            object value;
            return dynamicFields.TryGetValue(p0, out value) ? value : null;
        }

        public void SetDynamicFieldValue(string p0, object p1)
        {
            dynamicFields[p0] = p1;
        }
    }
}
