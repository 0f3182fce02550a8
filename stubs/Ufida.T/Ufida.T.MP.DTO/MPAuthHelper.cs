// Stand-in for Ufida.T.MP.DTO.MPAuthHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MPAuthHelper
    {
        public static string[] GetFieldAuth(string voucherType)
        {
            throw new NotImplementedException();
        }

        public static string DataAuth(string p0, string p1)
        {
            throw new NotImplementedException();
        }

        public static string GetRowAuthByArchiveName(string p0)
        {
            throw new NotImplementedException();
        }

        public static string GetVoucherAuthString(object voucherTypeCode)
        {
            throw new NotImplementedException();
        }
    }
}
