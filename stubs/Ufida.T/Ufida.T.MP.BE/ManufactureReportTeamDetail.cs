// Stand-in for Ufida.T.MP.BE.ManufactureReportTeamDetail, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.BE
{
    public class ManufactureReportTeamDetail
    {
        public Ufida.T.MP.DTO.ManufactureReportTeamDetailDTO FindById(object id)
        {
            throw new NotImplementedException();
        }

        public System.Collections.IList FindList(string selectedFields, string whereOql)
        {
            throw new NotImplementedException();
        }

        public void Update(Ufida.T.MP.DTO.ManufactureReportTeamDetailDTO detail)
        {
            throw new NotImplementedException();
        }
    }
}
