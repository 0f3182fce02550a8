// Stand-in for Ufida.T.MP.DTO.MBGetAuthHelp, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MBGetAuthHelp
    {
        public static bool GetManufactureReportVoucherAuth(int iD)
        {
            throw new NotImplementedException();
        }

        public static bool GetManufactureReportVoucherEditAuth(object id, bool isNeedAudit, bool manufactureReportProcessIsHaveInprocess, string userID, bool privilege, object p5)
        {
            throw new NotImplementedException();
        }

        public static bool GetManufactureReportVoucherDeleteAuth(int iD, object id, bool isNeedAudit, bool manufactureReportProcessIsHaveInprocess, object isAccountAdmin, bool privilege, string userID, object p7)
        {
            throw new NotImplementedException();
        }
    }
}
