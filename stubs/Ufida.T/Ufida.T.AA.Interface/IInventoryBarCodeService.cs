// Stand-in for Ufida.T.AA.Interface.IInventoryBarCodeService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IInventoryBarCodeService
    {
        Ufida.T.EAP.Data.UFTable FindTable(string p0, string p1);
    }
}
