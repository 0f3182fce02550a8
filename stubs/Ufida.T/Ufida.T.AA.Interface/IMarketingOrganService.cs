// Stand-in for Ufida.T.AA.Interface.IMarketingOrganService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IMarketingOrganService
    {
        Ufida.T.EAP.Data.UFTable FindTable(string p0, string p1);

        Ufida.T.AA.DTO.MarketingOrganDTO FindById(object p0);

        System.Collections.IList FindList(string p0, string p1);
    }
}
