// Stand-in for Ufida.T.EAP.DTS.Interface.IDTS, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.DTS.Interface
{
    public interface IDTS
    {
        dynamic GetSpecialDisposal(string str);
    }
}
