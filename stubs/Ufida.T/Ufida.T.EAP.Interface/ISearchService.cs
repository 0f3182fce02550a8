// Stand-in for Ufida.T.EAP.Interface.ISearchService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface ISearchService
    {
        string GetSearchPlanSQLWhere(object searchPlanInfoForMessage);
    }
}
