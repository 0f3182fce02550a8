// Stand-in for Ufida.T.MP.BE.ManufactureReportDetail, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.BE
{
    public class ManufactureReportDetail
    {
        public Ufida.T.MP.DTO.ManufactureReportDetailDTO FindById(object detailId)
        {
            throw new NotImplementedException();
        }

        public void Update(Ufida.T.MP.DTO.ManufactureReportDetailDTO detailDTO)
        {
            throw new NotImplementedException();
        }

        public void UpdateBackList(IList<Ufida.T.MP.DTO.ManufactureReportDetailDTO> detailDTOs)
        {
            throw new NotImplementedException();
        }

        public System.Collections.IList FindList(string p0, string filter)
        {
            throw new NotImplementedException();
        }

        public System.Collections.IList FindList(string selectedFields, string whereOql, bool isWithDetailData)
        {
            throw new NotImplementedException();
        }

        public System.Collections.IList FindListWithLevel(string selectedFields, string whereOql, int p2)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable FindTable(string selectedFields, string whereOql)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable FindPage(out int totalCount, out int totalPage, string p2, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            throw new NotImplementedException();
        }
    }
}
