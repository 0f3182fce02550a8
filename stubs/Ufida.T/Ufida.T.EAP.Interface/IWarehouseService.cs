// Stand-in for Ufida.T.EAP.Interface.IWarehouseService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IWarehouseService
    {
        dynamic FindById(object idWarehouse);
    }
}
