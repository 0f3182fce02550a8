// Stand-in for Ufida.T.MP.Interface.IQualityProcessInspect, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.Interface
{
    public interface IQualityProcessInspect
    {
        Dictionary<string, string> ManufacturerOrderIsUsedByQMT24(List<string> p0);

        List<dynamic> FindDetailList(string p0, string where11);
    }
}
