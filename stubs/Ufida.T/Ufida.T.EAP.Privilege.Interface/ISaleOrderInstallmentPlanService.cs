// Stand-in for Ufida.T.EAP.Privilege.Interface.ISaleOrderInstallmentPlanService, which no part holds: written from its callers.
using System;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface ISaleOrderInstallmentPlanService
    {
        dynamic FindList(object header_sn);
    }
}
