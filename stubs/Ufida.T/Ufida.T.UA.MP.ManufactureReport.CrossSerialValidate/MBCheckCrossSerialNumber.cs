// Stand-in for Ufida.T.UA.MP.ManufactureReport.CrossSerialValidate.MBCheckCrossSerialNumber, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.UA.MP.ManufactureReport.CrossSerialValidate
{
    public class MBCheckCrossSerialNumber : Ufida.T.SCM.Base.CheckCrossSerialNumberBase
    {
        public MBCheckCrossSerialNumber()
        {
        }

        public MBCheckCrossSerialNumber(string businessCode, List<Ufida.T.MP.DTO.ManufactureReportDetailDTO> reportDetailList, Ufida.T.MP.DTO.ManufactureReportDetailDTO currentManufactureReportDetail, List<Ufida.T.SCM.DTO.SnAccountDetailDTO> currentSnAccountDetailList)
        {
            throw new NotImplementedException();
        }
    }
}
