// Stand-in for Ufida.T.MP.DTO.MpCommonStopWatchDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MpCommonStopWatchDTO
    {
        public MpCommonStopWatchDTO()
        {
        }

        public MpCommonStopWatchDTO(string idUser, string voucherTypeCode)
        {
            IdUser = idUser;
            VoucherTypeCode = voucherTypeCode;
        }

        public string IdUser { get; set; }
        public string VoucherTypeCode { get; set; }

        public string Code { get; set; }
        public string Name { get; set; }
        public string Memo { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
