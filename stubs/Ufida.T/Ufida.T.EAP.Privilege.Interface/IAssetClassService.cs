// Stand-in for Ufida.T.EAP.Privilege.Interface.IAssetClassService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface IAssetClassService
    {
        System.Collections.IList FindList(string p0, string p1);
    }
}
