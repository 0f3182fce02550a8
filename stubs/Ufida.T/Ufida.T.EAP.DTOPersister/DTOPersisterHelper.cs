// Stand-in for Ufida.T.EAP.DTOPersister.DTOPersisterHelper, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DTOPersister
{
    public class DTOPersisterHelper
    {
        /// <summary>The saved DTOs of detailDTO's type that meet the OQL where, in the order of the field, from the row of
        /// beginIndex (from 0) to the one before endIndex: a table of their ID and the DTO itself (column DTO).</summary>
        public static dynamic FindTableByIndexForPRA(Ufida.T.EAP.Domains.DTO detailDTO, string selectField, string oqlString, int beginIndex, int endIndex, string p5)
        {
            string where = string.IsNullOrWhiteSpace(oqlString) ? "1=1" : oqlString;
            if (!string.IsNullOrEmpty(p5) && where.IndexOf("order by", StringComparison.OrdinalIgnoreCase) < 0)
            {
                where += " order by " + p5;
            }
            System.Collections.IList found = new Ufida.T.EAP.Domains.NewDTOPersister().Search(detailDTO, new Ufida.T.EAP.Domains.OqlCommand { WhereOql = where });
            var table = new System.Data.DataTable();
            table.Columns.Add("ID");
            table.Columns.Add("DTO", typeof(object));
            for (int i = System.Math.Max(0, beginIndex); i < System.Math.Min(found.Count, endIndex); i++)
            {
                table.Rows.Add(Convert.ToString(Ufida.T.EAP.Domains.NewDTOPersister.GetValue(found[i], "ID")), found[i]);
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }
    }
}
