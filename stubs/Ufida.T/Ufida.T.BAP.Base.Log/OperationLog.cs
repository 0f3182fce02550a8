// Stand-in for Ufida.T.BAP.Base.Log.OperationLog, which no part holds: written from its callers.
using System.Linq;

namespace Ufida.T.BAP.Base.Log
{
    public class OperationLog
    {
        /// <summary>Adds what the user did in the function (its menu code; the module is the code's leading letters) to the
        /// operation log (IOperationLogService), as done.</summary>
        public static void AddLog(string p0, string p1)
        {
            string module = new string((p0 ?? string.Empty).TakeWhile(char.IsLetter).ToArray());
            Ufida.T.EAP.Aop.ServiceFactory.getService<Ufida.T.SM.CommonInterface.IOperationLogService>()
                .AddLog(Ufida.T.EAP.CommonDTO.BringType.UserOperateLog, module, p0, p1, Ufida.T.EAP.CommonDTO.Status.Success, string.Empty, string.Empty);
        }
    }
}
