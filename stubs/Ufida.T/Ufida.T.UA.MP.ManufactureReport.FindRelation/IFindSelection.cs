// Stand-in for Ufida.T.UA.MP.ManufactureReport.FindRelation.IFindSelection, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.UA.MP.ManufactureReport.FindRelation
{
    public interface IFindSelection
    {
        string GetFindCondition(Dictionary<string, object> dictParam);
    }
}
