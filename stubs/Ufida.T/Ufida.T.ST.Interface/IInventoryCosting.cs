// Stand-in for Ufida.T.ST.Interface.IInventoryCosting, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.ST.Interface
{
    public interface IInventoryCosting
    {
        DataTable GetWarehouse();

        DataTable GetWarehouse(string warids);

        DataTable GetProdcutCost(string finOWhere, string finWhereOQL);

        void SaveWarehouse(string p0);

        void RestartCosting(string whereOQL);

        int RestartCostingCheck(string whereOQL, out string dateMessage);

        void CalcCostBySaleDeliveryID(object iD);
    }
}
