// Stand-in for the platform's implementation of Ufida.T.AA.Interface.IMarketingOrganService: the account set's
// marketing organisations, read from the table AA_MarketingOrgan (db/schema.sql), which holds the account set's head office
// (IsHeaderQuaters 1). A condition is one term on IsHeaderQuaters or disabled (= or <> 0|1); one it can't read is refused
// rather than ignored.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Ufida.T.AA.DTO;

namespace Ufida.T.AA.Interface
{
    public class MarketingOrganService : IMarketingOrganService
    {
        private static readonly Regex Condition = new Regex(@"^\s*(MarketingOrganDTO\.)?(IsHeaderQuaters|disabled)\s*(=|<>)\s*([01])\s*$", RegexOptions.IgnoreCase);

        private static readonly string[] Columns = { "ID", "Code", "Name", "IsHeaderQuaters", "Disabled" };

        /// <summary>The organisations that the condition (or none) selects, in the order of their ids.</summary>
        private static DataTable Select(string condition)
        {
            string where = string.Empty;
            var parameters = new Dictionary<string, object>();
            if (!string.IsNullOrWhiteSpace(condition))
            {
                Match term = Condition.Match(condition);
                if (!term.Success)
                {
                    throw new NotSupportedException("Marketing organisation condition not understood: " + condition);
                }
                where = " where coalesce(" + term.Groups[2].Value + ", 0) " + term.Groups[3].Value + " @value";
                parameters["@value"] = int.Parse(term.Groups[4].Value);
            }
            return Ufida.T.EAP.Dal.DBSessionFactory.getDBSession().findTable(
                "select id, code, name, IsHeaderQuaters, disabled from AA_MarketingOrgan" + where + " order by id", parameters).DataTable;
        }

        private static MarketingOrganDTO ToDTO(DataRow row)
        {
            return new MarketingOrganDTO
            {
                ID = Convert.ToString(row["id"]),
                Code = Convert.ToString(row["code"]),
                Name = Convert.ToString(row["name"]),
                IsHeaderQuaters = row["IsHeaderQuaters"] != DBNull.Value && Convert.ToInt32(row["IsHeaderQuaters"]) != 0,
                Disabled = row["disabled"] != DBNull.Value && Convert.ToInt32(row["disabled"]) != 0
            };
        }

        /// <summary>The organisations that the condition ("IsHeaderQuaters = 0|1", or none) selects; all their fields (p0 "*").</summary>
        public IList FindList(string p0, string p1)
        {
            return new ArrayList(Select(p1).Rows.Cast<DataRow>().Select(ToDTO).ToList());
        }

        /// <summary>The organisation of the id, or null.</summary>
        public MarketingOrganDTO FindById(object p0)
        {
            long id;
            if (!long.TryParse(Convert.ToString(p0), out id))
            {
                return null;
            }
            DataRow row = Select(null).Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToInt64(r["id"]) == id);
            return row == null ? null : ToDTO(row);
        }

        /// <summary>The organisations that the condition ("disabled &lt;&gt; 1", or none) selects, a row each with the fields
        /// named ("ID,Name").</summary>
        public Ufida.T.EAP.Data.UFTable FindTable(string p0, string p1)
        {
            var table = new DataTable();
            string[] fields = p0.Split(',').Select(f => Columns.First(c => string.Equals(c, f.Trim(), StringComparison.OrdinalIgnoreCase))).ToArray();
            foreach (string field in fields)
            {
                table.Columns.Add(field);
            }
            foreach (DataRow row in Select(p1).Rows)
            {
                MarketingOrganDTO organ = ToDTO(row);
                table.Rows.Add(fields.Select(f => typeof(MarketingOrganDTO).GetProperty(f).GetValue(organ, null)).ToArray());
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }
    }
}
