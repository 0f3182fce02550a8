// Stand-in for Ufida.T.SA.Interface.IPurchaseReceive, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.Interface
{
    public interface IPurchaseReceive
    {
        dynamic CollaborateFromSourceId(string fromId, string p1, string p2, string fromTs);
    }
}
