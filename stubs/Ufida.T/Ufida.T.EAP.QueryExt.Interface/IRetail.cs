// Stand-in for Ufida.T.EAP.QueryExt.Interface.IRetail, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.QueryExt.Interface
{
    public interface IRetail
    {
        string ClearRetailData(DateTime closingDate);
    }
}
