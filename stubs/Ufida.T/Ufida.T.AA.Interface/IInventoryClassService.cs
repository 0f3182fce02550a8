// Stand-in for Ufida.T.AA.Interface.IInventoryClassService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IInventoryClassService
    {
        Ufida.T.EAP.Data.UFTable FindTable(string p0, string p1);

        string GetInventoryClassRefWhere(bool p0);
    }
}
