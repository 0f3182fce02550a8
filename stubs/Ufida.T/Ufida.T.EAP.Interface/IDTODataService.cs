// Stand-in for Ufida.T.EAP.Interface.IDTODataService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Interface
{
    public interface IDTODataService
    {
        IList<string> GetCacheStatistic();
    }
}
