// Stand-in for Ufida.T.MP.DTO.ManufactureOrderDetail, which no part holds: the entity of the manufacture orders' lines,
// found with OQL among the kept orders' lines (NewDTOPersister), each line with its order.
using System;
using System.Linq;
using Ufida.T.EAP.Domains;

namespace Ufida.T.MP.DTO
{
    public class ManufactureOrderDetail
    {
        /// <summary>The kept line of the ID, or null.</summary>
        public object FindById(object detailId)
        {
            return FindList(null, "ManufactureOrderDetailDTO.ID = '" + Convert.ToString(detailId).Replace("'", "''") + "'").Cast<object>().FirstOrDefault();
        }

        /// <summary>The kept lines that meet the OQL where (whole: the fields are not narrowed).</summary>
        public System.Collections.IList FindList(string empty, string whereOql)
        {
            return new NewDTOPersister().Search(new ManufactureOrderDetailDTO(), new OqlCommand { WhereOql = whereOql });
        }

        public System.Collections.IList FindList(string selectedFields, string whereOql, bool isWithDetailData)
        {
            return FindList(selectedFields, whereOql);
        }

        public System.Collections.IList FindList(string selectedFields, string whereOql, bool isWithDetailData, bool isWithRelation)
        {
            return FindList(selectedFields, whereOql);
        }

        /// <summary>The fields of the kept lines that meet the OQL where.</summary>
        public Ufida.T.EAP.Data.UFTable FindTable(string selectedFields, string whereOql)
        {
            return new NewDTOPersister().SearchTable(new ManufactureOrderDetailDTO(), new OqlCommand { SelectOql = selectedFields, WhereOql = whereOql });
        }

        /// <summary>A page (from 1) of the same, and how many there are.</summary>
        public Ufida.T.EAP.Data.UFTable FindPage(out int totalCount, out int totalPage, string p2, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            return OqlQuery.Page(FindTable(selectedFields, p2), currentPage, pageSize, out totalCount, out totalPage);
        }
    }
}
