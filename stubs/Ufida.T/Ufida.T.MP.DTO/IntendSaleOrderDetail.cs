// Stand-in for Ufida.T.MP.DTO.IntendSaleOrderDetail, which no part holds: the intend sale orders' lines, found by OQL over the
// kept orders (NewDTOPersister, as IntendSaleOrderDetailDTO; a field of the order by its name: IntendSaleOrder.Code).
using System;
using System.Linq;
using Ufida.T.EAP.Domains;

namespace Ufida.T.MP.DTO
{
    public class IntendSaleOrderDetail
    {
        /// <summary>A page (from 1) of the fields of the lines that meet the OQL where, and how many there are.</summary>
        public Ufida.T.EAP.Data.UFTable FindPage(out int totalCount, out int totalPage, string whereOql, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            return OqlQuery.Page(FindTable(selectedFields, whereOql), currentPage, pageSize, out totalCount, out totalPage);
        }

        public Ufida.T.EAP.Data.UFTable FindTable(string selectedFields, string whereOql)
        {
            return new NewDTOPersister().SearchTable(new IntendSaleOrderDetailDTO(), new OqlCommand { SelectOql = selectedFields, WhereOql = whereOql });
        }

        /// <summary>The line of the ID, or null.</summary>
        public IntendSaleOrderDetailDTO FindById(object detailId)
        {
            return FindList(null, "IntendSaleOrderDetailDTO.ID = '" + Convert.ToString(detailId).Replace("'", "''") + "'").Cast<IntendSaleOrderDetailDTO>().FirstOrDefault();
        }

        public System.Collections.IList FindList(string selectedFields, string whereOql)
        {
            return new NewDTOPersister().Search(new IntendSaleOrderDetailDTO(), new OqlCommand { WhereOql = whereOql });
        }
    }
}
