// Stand-in for the platform's operation log service: keeps the entries that the pages add, in memory.
using System;
using System.Collections.Generic;
using Ufida.T.EAP.CommonDTO;

namespace Ufida.T.SM.CommonInterface
{
    public class OperationLogService : IOperationLogService
    {
        private readonly List<string> entries = new List<string>();

        public void AddLog(BringType type, string module, string function, string content, Status status, string p5, string p6)
        {
            lock (entries)
            {
                entries.Add(module + "\t" + function + "\t" + content + "\t" + status);
            }
        }

        public void AddLog(BringType uFOP_ADDLOG_EVENT, string p1, string p2, string strContent, Status uOFP_ADDLOG_SUCCESS, string p5, string p6, string machineName)
        {
            AddLog(uFOP_ADDLOG_EVENT, p1, p2, strContent, uOFP_ADDLOG_SUCCESS, p5, p6);
        }

        public void AddLogInf(BringType toMP, string p1, string p2, string p3, Status operationSuccess, string code, string p6, object voucherDate)
        {
            AddLog(toMP, p1, p2, p3, operationSuccess, code, p6);
        }

        public Ufida.T.EAP.Aop.OperationLogBakParaInf GetLogParaInf() { throw new NotImplementedException(); }
        public string GetLogBakPath() { throw new NotImplementedException(); }
        public void SaveLogParaInf(Ufida.T.EAP.Aop.OperationLogBakParaInf param) { throw new NotImplementedException(); }
        public void StartRunLogProcessTask() { throw new NotImplementedException(); }
        public void ResetLogBakPathAuto(string dataSource) { throw new NotImplementedException(); }

        public void AddLogInf(Ufida.T.EAP.CommonDTO.BringType cARDCHARGE, string p1, string p2, string p3, Ufida.T.EAP.CommonDTO.Status sUCCESS, string p5, string p6)
        {
            throw new NotImplementedException();
        }
    }
}
