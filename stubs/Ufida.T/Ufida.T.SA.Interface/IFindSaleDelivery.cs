// Stand-in for Ufida.T.SA.Interface.IFindSaleDelivery, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.Interface
{
    public interface IFindSaleDelivery
    {
        string GetFindCondition(Dictionary<string, object> conditionsF);
    }
}
