// Stand-in for Ufida.T.SM.AccountOption.Interface.IWFSolutionService, which no part holds: written from its callers.
using System;

namespace Ufida.T.SM.AccountOption.Interface
{
    public interface IWFSolutionService
    {
        Ufida.T.EAP.Aop.WFSolution GetWFSolutionByBizCode(string bizCode);

        bool CheckHasWFSolution(string bizCode);
    }
}
