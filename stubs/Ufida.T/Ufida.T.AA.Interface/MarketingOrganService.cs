// Stand-in for the platform's implementation of Ufida.T.AA.Interface.IMarketingOrganService: the account set's
// marketing organisations. Nothing in the parts creates one (the interface has no save, no table holds them), so
// it keeps none: every search finds nothing, and a condition it can't read is refused rather than ignored.
using System;
using System.Collections;
using System.Text.RegularExpressions;
using Ufida.T.AA.DTO;

namespace Ufida.T.AA.Interface
{
    public class MarketingOrganService : IMarketingOrganService
    {
        private static readonly Regex HeadQuarters = new Regex(@"^\s*(MarketingOrganDTO\.)?IsHeaderQuaters\s*=\s*[01]\s*$", RegexOptions.IgnoreCase);

        /// <summary>The kept organisations that the condition ("IsHeaderQuaters = 0|1", or none) selects.</summary>
        public IList FindList(string p0, string p1)
        {
            if (!string.IsNullOrWhiteSpace(p1) && !HeadQuarters.IsMatch(p1))
            {
                throw new NotSupportedException("Marketing organisation condition not understood: " + p1);
            }
            return new ArrayList();
        }

        public MarketingOrganDTO FindById(object p0)
        {
            throw new NotImplementedException();
        }

        private static readonly Regex Disabled = new Regex(@"^\s*(MarketingOrganDTO\.)?disabled\s*(<>|=)\s*[01]\s*$", RegexOptions.IgnoreCase);

        /// <summary>The kept organisations that the condition ("disabled &lt;&gt; 1", or none) selects, a row each with the
        /// fields named ("ID,Name").</summary>
        public Ufida.T.EAP.Data.UFTable FindTable(string p0, string p1)
        {
            if (!string.IsNullOrWhiteSpace(p1) && !Disabled.IsMatch(p1))
            {
                throw new NotSupportedException("Marketing organisation condition not understood: " + p1);
            }
            var table = new System.Data.DataTable();
            foreach (string field in p0.Split(','))
            {
                table.Columns.Add(field.Trim());
            }
            return new Ufida.T.EAP.Data.UFTable(table);
        }
    }
}
