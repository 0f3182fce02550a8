// Stand-in for Ufida.T.SA.DTO.MBCommon, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.DTO
{
    public class MBCommon
    {
        public static bool MBVoucherTableColumnIsShow(string p0, string p1, string p2)
        {
            throw new NotImplementedException();
        }
    }
}
