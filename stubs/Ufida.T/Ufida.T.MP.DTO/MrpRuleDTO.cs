// Stand-in for Ufida.T.MP.DTO.MrpRuleDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MrpRuleDTO : Ufida.T.EAP.Domains.DTO
    {
        public bool IsGetSubstituteResults { get; set; }
        public object ID { get; set; }
        public DateTime CreatedTime { get; set; }
        public string VoucherTypeCode { get; set; }
        public dynamic SplitRule { get; set; }
        public dynamic MergeRule { get; set; }
        public dynamic SuggestPartnerType { get; set; }
        public bool IsPurchaseLeadTime { get; set; }
        public dynamic VoucherDateValue { get; set; }
        public bool IsManufactureLeadTime { get; set; }
        public bool IsPartnerNotAllowNull { get; set; }
        public bool IsPhurchaseLots { get; set; }
        public bool IsRefetchLevelPrice { get; set; }

        public string IdUser { get; set; }
    }
}
