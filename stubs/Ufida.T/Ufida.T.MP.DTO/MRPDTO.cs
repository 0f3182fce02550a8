// Stand-in for Ufida.T.MP.DTO.MRPDTO, which no part holds: written from its callers. Fields that it doesn't declare
// are its dynamic fields.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class MRPDTO : IMrpPraVoucher
    {
        public List<MRPDetailDTO> MRPDetails { get; set; }
        public List<MRPSuggestionDTO> MRPSuggestions { get; set; }
        public string ID { get; set; }
        public string Code { get; set; }
        public dynamic MarketingOrgan { get; set; }
        public object IdMarketingOrgan { get; set; }
        public dynamic VoucherState { get; set; }
        public dynamic ClosedBy { get; set; }
        public DateTime? ClosedTime { get; set; }
        public DateTime CreatedTime { get; set; }

        public void SetFieldValue(string p0, object p1)
        {
            throw new NotImplementedException();
        }

        private readonly Dictionary<string, object> dynamicFields = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public void SetDynamicFieldValue(string p0, string p1)
        {
            dynamicFields[p0] = p1;
        }

        public void RemoveDynamicFieldValue(string p0)
        {
            dynamicFields.Remove(p0);
        }

        public dynamic GetFieldValue(string p0)
        {
            throw new NotImplementedException();
        }
    }
}
