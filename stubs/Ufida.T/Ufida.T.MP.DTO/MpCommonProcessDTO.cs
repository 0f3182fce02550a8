// Stand-in for Ufida.T.MP.DTO.MpCommonProcessDTO, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MpCommonProcessDTO
    {
        public MpCommonProcessDTO()
        {
        }

        public MpCommonProcessDTO(string idUser, string voucherTypeCode)
        {
            IdUser = idUser;
            VoucherTypeCode = voucherTypeCode;
        }

        public string IdUser { get; set; }
        public string VoucherTypeCode { get; set; }

        public int StatusFlag { get; set; }
        public int Step { get; set; }
        public dynamic MessageTxt { get; set; }
    }
}
