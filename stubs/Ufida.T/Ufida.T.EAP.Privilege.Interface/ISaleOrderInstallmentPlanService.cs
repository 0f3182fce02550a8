// Stand-in for Ufida.T.EAP.Privilege.Interface.ISaleOrderInstallmentPlanService, which no part holds: the instalment plans
// of a sale order (written from its callers), which 006's SaleOrderInstallmentPlanBP implements.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.Privilege.Interface
{
    public interface ISaleOrderInstallmentPlanService
    {
        IList<Ufida.T.SA.DTO.SaleOrderInstallmentPlanDTO> FindList(object header_sn);
    }
}
