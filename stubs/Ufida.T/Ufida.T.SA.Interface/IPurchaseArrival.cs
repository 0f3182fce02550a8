// Stand-in for Ufida.T.SA.Interface.IPurchaseArrival, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.SA.Interface
{
    public interface IPurchaseArrival
    {
        dynamic ConvertFromCollaborate(Dictionary<string, string> p0);
    }
}
