// Stand-in for Ufida.T.MP.DTO.ManufactureOrderProcessorDetail, which no part holds: the manufacture orders' process lines,
// found by OQL over the kept orders (NewDTOPersister, as ManufactureOrderProcessDetailDTO).
using System;
using Ufida.T.EAP.Domains;

namespace Ufida.T.MP.DTO
{
    public class ManufactureOrderProcessorDetail
    {
        public System.Collections.IList FindList(string empty, string p1)
        {
            return new NewDTOPersister().Search(new ManufactureOrderProcessDetailDTO(), new OqlCommand { WhereOql = p1 });
        }

        /// <summary>A page (from 1) of the fields of the process lines that meet the OQL where, and how many there are.</summary>
        public Ufida.T.EAP.Data.UFTable FindPage(out int totalCount, out int totalPage, string p2, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            return OqlQuery.Page(new NewDTOPersister().SearchTable(new ManufactureOrderProcessDetailDTO(), new OqlCommand { SelectOql = selectedFields, WhereOql = p2 }), currentPage, pageSize, out totalCount, out totalPage);
        }
    }
}
