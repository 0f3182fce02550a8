// Stand-in for Ufida.T.SCM.Base.CheckCrossSerialNumberBase, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SCM.Base
{
    public class CheckCrossSerialNumberBase
    {
        public CheckCrossSerialNumberBase()
        {
        }

        public CheckCrossSerialNumberBase(string businessCode, List<Ufida.T.MP.DTO.ManufactureReportDetailDTO> reportDetailList, Ufida.T.MP.DTO.ManufactureReportDetailDTO currentManufactureReportDetail, List<Ufida.T.SCM.DTO.SnAccountDetailDTO> currentSnAccountDetailList)
        {
            throw new NotImplementedException();
        }

        public CheckCrossSerialNumberBase(Ufida.T.MP.DTO.ManufactureReportDTO dto, List<Ufida.T.SCM.DTO.SnAccountDetailDTO> checkSnAccountDetailList)
        {
            throw new NotImplementedException();
        }

        public CheckCrossSerialNumberBase(Ufida.T.MP.DTO.ManufactureReportDTO dto)
        {
            throw new NotImplementedException();
        }

        public string CheckCrossSerialNumber()
        {
            throw new NotImplementedException();
        }

        public string CheckCrossSerialNumberForSaveOrUpdate()
        {
            throw new NotImplementedException();
        }

        public string CheckCrossSerialNumberForDeleteRow()
        {
            throw new NotImplementedException();
        }
    }
}
