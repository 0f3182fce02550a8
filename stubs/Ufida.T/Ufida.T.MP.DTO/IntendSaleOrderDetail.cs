// Stand-in for Ufida.T.MP.DTO.IntendSaleOrderDetail, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class IntendSaleOrderDetail
    {
        public Ufida.T.EAP.Data.UFTable FindPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable FindTable(string selectedFields, string whereOql)
        {
            throw new NotImplementedException();
        }

        public IntendSaleOrderDetailDTO FindById(object detailId)
        {
            throw new NotImplementedException();
        }

        public System.Collections.IList FindList(string selectedFields, string whereOql)
        {
            throw new NotImplementedException();
        }
    }
}
