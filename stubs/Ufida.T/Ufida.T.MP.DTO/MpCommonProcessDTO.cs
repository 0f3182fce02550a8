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
            throw new NotImplementedException();
        }

        public int StatusFlag { get; set; }
        public int Step { get; set; }
        public dynamic MessageTxt { get; set; }
    }
}
