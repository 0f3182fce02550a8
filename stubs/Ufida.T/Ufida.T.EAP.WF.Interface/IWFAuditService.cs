// Stand-in for Ufida.T.EAP.WF.Interface.IWFAuditService, which no part holds: written from its callers.
using System;
using System.Collections.Generic;

namespace Ufida.T.EAP.WF.Interface
{
    public interface IWFAuditService
    {
        void WFSubmit(Ufida.T.SCM.Base.WFParameter _paramObj);

        IList<Ufida.T.EAP.WF.DTO.WFUserSelNodeInfo> GetNextAvailableNodes(Ufida.T.SCM.Base.WFParameter paramObj);

        IList<Ufida.T.EAP.WF.DTO.WFAuditLog> GetWFAuditLogs_All(string bizCode, string dtoID);

        IList<Ufida.T.EAP.Aop.WFTask> GetUnHandledWFTasks(string bizCode, string dtoID);

        bool IsEnableWF(string bizCode);

        bool ChecHasInProcess(string p0, string p1);

        bool CheckHasInProcess(string vchCode_ManufactureReport);

        void DeleteTaskAndAuditLogs(string bizCode);

        IList<Ufida.T.EAP.Aop.WFTask> GetInProcessUnHandledWFTasks(string bizCode);

        int GetNextAvailableNodeCount(string bizCode, string entityID, Ufida.T.EAP.WF.DTO.WFAuditAction tmpAction);

        IList<Ufida.T.EAP.WF.DTO.WFUserSelNodeInfo> GetNextAvailableNode(string bizCode, string entityID, Ufida.T.EAP.WF.DTO.WFAuditAction tmpAction);

        bool CheckHasUnHandledWFTasksByUserID(string userId);

        string UpdateUser(string p0, string idPerson);

        void WFReSave(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, string saleOrder_Type_Code);

        void WFReSave(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, string p1);
    }
}
