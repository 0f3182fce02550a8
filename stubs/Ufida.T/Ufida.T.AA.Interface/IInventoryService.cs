// Stand-in for Ufida.T.AA.Interface.IInventoryService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IInventoryService
    {
        dynamic FindById(object inventoryId);
    }
}
