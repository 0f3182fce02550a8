// Stand-in for Ufida.T.MP.DTO.VoucherCodeHelper, which no part holds: numbers a manufacturing voucher as the sales
// vouchers are numbered (SCMVoucherCode): one without a code gets the next of its type; a code given stays.
using System;

namespace Ufida.T.MP.DTO
{
    public class VoucherCodeHelper
    {
        public static void SetVoucherCode(string p0, object dto)
        {
            new Ufida.T.SCM.Base.SCMVoucherCode().SetVoucherCodeForCreate(p0, dto);
        }
    }
}
