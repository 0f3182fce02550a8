// Stand-in for Ufida.T.MP.DTO.ManufactureOrderDetail, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class ManufactureOrderDetail
    {
        public object FindById(object detailId)
        {
            throw new NotImplementedException();
        }

        public System.Collections.IList FindList(string empty, string whereOql)
        {
            throw new NotImplementedException();
        }

        public System.Collections.IList FindList(string selectedFields, string whereOql, bool isWithDetailData)
        {
            throw new NotImplementedException();
        }

        public System.Collections.IList FindList(string selectedFields, string whereOql, bool isWithDetailData, bool isWithRelation)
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
