// Stand-in for Ufida.T.SM.CommonInterface.IOperationLogService: the operation log.
using Ufida.T.EAP.CommonDTO;

namespace Ufida.T.SM.CommonInterface
{
    public interface IOperationLogService
    {
        void AddLog(BringType type, string module, string function, string content, Status status, string p5, string p6);

        void AddLogInf(Ufida.T.EAP.CommonDTO.BringType toMP, string p1, string p2, string p3, Ufida.T.EAP.CommonDTO.Status operationSuccess, string code, string p6, object voucherDate);

        Ufida.T.EAP.Aop.OperationLogBakParaInf GetLogParaInf();

        string GetLogBakPath();

        void SaveLogParaInf(Ufida.T.EAP.Aop.OperationLogBakParaInf param);

        void StartRunLogProcessTask();

        void ResetLogBakPathAuto(string dataSource);

        void AddLog(Ufida.T.EAP.CommonDTO.BringType uFOP_ADDLOG_EVENT, string p1, string p2, string strContent, Ufida.T.EAP.CommonDTO.Status uOFP_ADDLOG_SUCCESS, string p5, string p6, string machineName);

        void AddLogInf(Ufida.T.EAP.CommonDTO.BringType cARDCHARGE, string p1, string p2, string p3, Ufida.T.EAP.CommonDTO.Status sUCCESS, string p5, string p6);
    }
}
