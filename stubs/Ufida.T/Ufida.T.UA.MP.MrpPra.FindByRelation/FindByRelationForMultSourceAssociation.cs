// Stand-in for Ufida.T.UA.MP.MrpPra.FindByRelation.FindByRelationForMultSourceAssociation, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.MP.MrpPra.FindByRelation
{
    public class FindByRelationForMultSourceAssociation
    {
        public string GetSelectSql(object relationVoucherId, string selectedFields)
        {
            throw new NotImplementedException();
        }
    }
}
