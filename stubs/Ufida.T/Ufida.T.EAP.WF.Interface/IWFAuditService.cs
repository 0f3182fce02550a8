// Stand-in for Ufida.T.EAP.WF.Interface.IWFAuditService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.WF.Interface
{
    public interface IWFAuditService
    {
        void WFSubmit(Ufida.T.SCM.Base.WFParameter _paramObj);

        IList<Ufida.T.SCM.Base.WFUserSelNodeInfo> GetNextAvailableNodes(Ufida.T.SCM.Base.WFParameter paramObj);

        IList<Ufida.T.SCM.Base.WFAuditLog> GetWFAuditLogs_All(string bizCode, string dtoID);

        List<dynamic> GetUnHandledWFTasks(string bizCode, string dtoID);

        bool IsEnableWF(string bizCode);

        bool ChecHasInProcess(string p0, string p1);

        bool CheckHasInProcess(string vchCode_ManufactureReport);
    }
}
