// Stand-in for Ufida.T.AA.Interface.IInspectPlanService, which no part holds: written from its callers.
using System;

namespace Ufida.T.AA.Interface
{
    public interface IInspectPlanService
    {
        Ufida.T.AA.DTO.InspectPlanDTO FindById(int idInspectPlan);
    }
}
