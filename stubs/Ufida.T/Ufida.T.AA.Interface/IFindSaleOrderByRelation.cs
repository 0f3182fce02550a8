// Stand-in for Ufida.T.AA.Interface.IFindSaleOrderByRelation, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IFindSaleOrderByRelation
    {
        string GetFindConditionBySourceDetailId(object sourceVoucherId);

        string GetFindCondition(object sourceVoucherId);
    }
}
