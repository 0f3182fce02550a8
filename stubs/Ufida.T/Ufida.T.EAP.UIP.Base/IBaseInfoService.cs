// Stand-in for Ufida.T.EAP.UIP.Base.IBaseInfoService, which no part holds: written from its callers.
using System;
using System.Data;

namespace Ufida.T.EAP.UIP.Base
{
    public interface IBaseInfoService
    {
        DataTable GetRegionByIdParentId(object p0);
    }
}
