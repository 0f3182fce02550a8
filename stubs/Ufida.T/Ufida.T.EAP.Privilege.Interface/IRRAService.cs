// Stand-in for Ufida.T.EAP.Privilege.Interface.IRRAService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IRRAService
    {
        dynamic GetStoreWarehouseByStore(string storeID);
    }
}
