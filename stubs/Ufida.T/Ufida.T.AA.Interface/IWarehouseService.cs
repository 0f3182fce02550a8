// Stand-in for Ufida.T.AA.Interface.IWarehouseService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IWarehouseService
    {
        dynamic FindById(string p0);

        dynamic FindById(object idWarehouse);

        System.Collections.IList FindList(string p0, string p1);
    }
}
