// Stand-in for the workflow engine's audit service (the engine is not rebuilt): it holds no process definitions, so no
// business type has a workflow, no task waits for anyone and no next node can be chosen; what is submitted is kept in
// memory as the audit log of its business code and entity.
using System;
using System.Collections.Generic;
using System.Linq;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.WF.DTO;

namespace Ufida.T.EAP.WF.Interface
{
    public class WFAuditService : IWFAuditService
    {
        private readonly Dictionary<string, List<WFAuditLog>> logs = new Dictionary<string, List<WFAuditLog>>();

        public void WFSubmit(Ufida.T.SCM.Base.WFParameter _paramObj)
        {
            UserInfo user = TPContext.Current.User;
            var log = new WFAuditLog
            {
                AuditAction = (int)_paramObj.Action,
                AuditTime = DateTime.Now,
                AuditorID = user == null ? null : user.UserID,
                AuditorName = user == null ? null : user.UserName,
                Opinion = _paramObj.Opinion == null ? null : _paramObj.Opinion.ToString()
            };
            object id = _paramObj.Entity == null ? null : _paramObj.Entity.ID;
            lock (logs)
            {
                string key = Key(_paramObj.BizCode, id == null ? null : id.ToString());
                if (!logs.ContainsKey(key))
                {
                    logs[key] = new List<WFAuditLog>();
                }
                logs[key].Add(log);
            }
        }

        public IList<WFUserSelNodeInfo> GetNextAvailableNodes(Ufida.T.SCM.Base.WFParameter paramObj)
        {
            return new List<WFUserSelNodeInfo>();
        }

        public IList<WFAuditLog> GetWFAuditLogs_All(string bizCode, string dtoID)
        {
            lock (logs)
            {
                List<WFAuditLog> list;
                return logs.TryGetValue(Key(bizCode, dtoID), out list) ? new List<WFAuditLog>(list) : new List<WFAuditLog>();
            }
        }

        public IList<WFTask> GetUnHandledWFTasks(string bizCode, string dtoID)
        {
            return new List<WFTask>();
        }

        public bool IsEnableWF(string bizCode)
        {
            return false;
        }

        public bool ChecHasInProcess(string p0, string p1)
        {
            return GetUnHandledWFTasks(p0, p1).Count > 0;
        }

        public bool CheckHasInProcess(string vchCode_ManufactureReport)
        {
            return GetInProcessUnHandledWFTasks(vchCode_ManufactureReport).Count > 0;
        }

        public void DeleteTaskAndAuditLogs(string bizCode)
        {
            lock (logs)
            {
                foreach (string key in logs.Keys.Where(k => k.StartsWith(bizCode + "\n", StringComparison.OrdinalIgnoreCase)).ToList())
                {
                    logs.Remove(key);
                }
            }
        }

        public IList<WFTask> GetInProcessUnHandledWFTasks(string bizCode)
        {
            return new List<WFTask>();
        }

        public int GetNextAvailableNodeCount(string bizCode, string entityID, WFAuditAction tmpAction)
        {
            return GetNextAvailableNode(bizCode, entityID, tmpAction).Count;
        }

        public IList<WFUserSelNodeInfo> GetNextAvailableNode(string bizCode, string entityID, WFAuditAction tmpAction)
        {
            return new List<WFUserSelNodeInfo>();
        }

        public bool CheckHasUnHandledWFTasksByUserID(string userId)
        {
            return false;
        }

        /// <summary>Hands a user's workflow tasks on to the person now linked to it: no workflow is defined here, so
        /// there is none to hand on and nothing to report.</summary>
        public string UpdateUser(string p0, string idPerson)
        {
            return string.Empty;
        }

        public void WFReSave(Ufida.T.SA.DTO.SaleOrderDTO saleOrderDTO, string saleOrder_Type_Code)
        {
            throw new NotImplementedException();
        }

        public void WFReSave(Ufida.T.SA.DTO.SaleDeliveryDTO saleDeliveryDTO, string p1)
        {
            throw new NotImplementedException();
        }

        private static string Key(string bizCode, string id)
        {
            return (bizCode ?? string.Empty).ToLowerInvariant() + "\n" + (id ?? string.Empty).ToLowerInvariant();
        }
    }
}
