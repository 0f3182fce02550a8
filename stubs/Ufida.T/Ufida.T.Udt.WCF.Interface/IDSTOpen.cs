// Stand-in for Ufida.T.Udt.WCF.Interface.IDSTOpen, which no part holds: written from its callers.
using System;

namespace Ufida.T.Udt.WCF.Interface
{
    public interface IDSTOpen
    {
        bool IsOpen(string p0);

        dynamic OpenOrCloseDSTByOrgID(string orgId, string p1, out string message);

        dynamic OpenOrCloseDSTALBBByOrgID(string orgId, string p1, out string message);

        bool OpenOrCloseDST2ByOrgID(string orgId, string p1, ref string msg);
    }
}
