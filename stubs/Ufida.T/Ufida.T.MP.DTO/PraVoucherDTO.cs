// Stand-in for Ufida.T.MP.DTO.PraVoucherDTO, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.DTO
{
    public class PraVoucherDTO : Ufida.T.EAP.Domains.DTO, IMrpPraVoucher
    {
        string IMrpPraVoucher.ID
        {
            get { return Convert.ToString(ID); }
            set { ID = value; }
        }

        public DateTime CreatedTime { get; set; }
        public List<dynamic> PraComputeVouchers { get; set; }
        public List<dynamic> PurchaseSuggestions { get; set; }
        public Ufida.T.EAP.Domains.DTOStatus Status { get; set; }
        public DateTime VoucherDate { get; set; }
    }
}
