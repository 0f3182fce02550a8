// Stand-in for Ufida.T.MP.DTO.MRPDTO, which no part holds: written from its callers. Fields that it doesn't declare
// are its dynamic fields (the base DTO's).
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class MRPDTO : Ufida.T.EAP.Domains.DTO, IMrpPraVoucher
    {
        string IMrpPraVoucher.ID
        {
            get { return Convert.ToString(ID); }
            set { ID = value; }
        }

        public List<MRPDetailDTO> MRPDetails { get; set; }
        public List<MRPSuggestionDTO> MRPSuggestions { get; set; }
        public dynamic MarketingOrgan { get; set; }
        public object IdMarketingOrgan { get; set; }
        public dynamic VoucherState { get; set; }
        public dynamic ClosedBy { get; set; }
        public DateTime? ClosedTime { get; set; }
        public DateTime CreatedTime { get; set; }
    }
}
