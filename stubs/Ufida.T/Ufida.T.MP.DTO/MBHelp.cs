// Stand-in for Ufida.T.MP.DTO.MBHelp, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class MBHelp
    {
        public static void SaveDraftOrderDTO(ManufactureReportDTO manufactureReportDTO)
        {
            throw new NotImplementedException();
        }
    }
}
