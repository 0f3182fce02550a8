// Stand-in for Ufida.T.MP.DTO.VoucherCodeHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class VoucherCodeHelper
    {
        public static void SetVoucherCode(string p0, MRPDTO dto)
        {
            throw new NotImplementedException();
        }
    }
}
