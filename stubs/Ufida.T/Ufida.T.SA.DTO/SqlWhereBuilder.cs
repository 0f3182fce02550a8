// Stand-in for Ufida.T.SA.DTO.SqlWhereBuilder, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.DTO
{
    public class SqlWhereBuilder
    {
        public string GetPriceQuerySql(string orgwhereOql, bool isMergeByTaxPrice, string p2, bool p3, string p4, string p5, int p6)
        {
            throw new NotImplementedException();
        }

        public string BuildSql(IList<SeachItemDTO> queryParam)
        {
            throw new NotImplementedException();
        }
    }
}
