// Stand-in for Ufida.T.EAP.Interface.IFindDataService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Interface
{
    public interface IFindDataService
    {
        string FindDetailPropName(Ufida.T.EAP.Domains.DTO dto, string tabletablename);

        string GetWhereSQLByWF(string condition, string voucherType);

        dynamic IsQueryVersion(string dataSource, string menuCode);
    }
}
