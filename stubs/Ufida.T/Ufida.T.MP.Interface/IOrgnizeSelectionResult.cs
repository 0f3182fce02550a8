// Stand-in for Ufida.T.MP.Interface.IOrgnizeSelectionResult, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.MP.Interface
{
    public interface IOrgnizeSelectionResult
    {
        Ufida.T.EAP.Data.UFTable[] FindForSelection(string whereOql, string headFields, string bodyFields, string headOrderFields, string bodyOrderFields, Dictionary<string, object> dictParam);

        string GetDataAuthConditionClause();
    }
}
