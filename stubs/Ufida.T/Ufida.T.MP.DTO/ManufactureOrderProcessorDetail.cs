// Stand-in for Ufida.T.MP.DTO.ManufactureOrderProcessorDetail, which no part holds: written from its callers.
using System;

namespace Ufida.T.MP.DTO
{
    public class ManufactureOrderProcessorDetail
    {
        public System.Collections.IList FindList(string empty, string p1)
        {
            throw new NotImplementedException();
        }

        public Ufida.T.EAP.Data.UFTable FindPage(out int totalCount, out int totalPage, string p2, int currentPage, int pageSize, string selectedFields, string aggregateFields)
        {
            throw new NotImplementedException();
        }
    }
}
