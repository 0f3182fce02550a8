// Stand-in for Ufida.T.UA.MP.MrpPra.FindByRelation.FindMRPSourceVoucherByRelationForMultSourceAssociation, which no part holds: written from its callers.
using System;

namespace Ufida.T.UA.MP.MrpPra.FindByRelation
{
    public class FindMRPSourceVoucherByRelationForMultSourceAssociation
    {
        public string GetSelectSql(object relationVoucherId, string selectedFields)
        {
            throw new NotImplementedException();
        }
    }
}
