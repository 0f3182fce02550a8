// Stand-in for Ufida.T.SA.Interface.ISaleDeliveryCyvaRiaService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SA.Interface
{
    public interface ISaleDeliveryCyvaRiaService
    {
        string GetCyvariaSearchPlanId();

        string GetNormalSearchPlanId();
    }
}
