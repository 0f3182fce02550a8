// Stand-in for Ufida.T.EAP.Domains.OqlCommand, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Domains
{
    public class OqlCommand
    {
        public OqlCommand()
        {
        }

        /// <summary>The command of the select list and where (the two flags change nothing that the OQL stand-in reads).</summary>
        public OqlCommand(string selectFields, string whereOql, bool p2, bool p3)
        {
            SelectOql = selectFields;
            WhereOql = whereOql;
        }

        public int StandardLevel { get; set; }
        public bool IncludeDetail { get; set; }
        public bool IncludeAssociation { get; set; }
        public string SelectOql { get; set; }
        public string WhereOql { get; set; }
        public bool WithDetailData { get; set; }
        public bool Distinct { get; set; }
        public string DetailPropStr { get; set; }

        public void AddSelectOqlForDetail(string p0, string sourceRelationDetails)
        {
            throw new NotImplementedException();
        }
    }
}
