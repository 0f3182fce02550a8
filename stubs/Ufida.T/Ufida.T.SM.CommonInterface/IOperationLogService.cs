// Stand-in for Ufida.T.SM.CommonInterface.IOperationLogService: the operation log.
using Ufida.T.EAP.CommonDTO;

namespace Ufida.T.SM.CommonInterface
{
    public interface IOperationLogService
    {
        void AddLog(BringType type, string module, string function, string content, Status status, string p5, string p6);
    }
}
