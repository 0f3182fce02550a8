/*
 * Static helpers keyed by a document setting's business code. Each gets a workflow, audit or
 * account-option service from ServiceFactory and forwards a single call. The calls fetch the
 * workflow solution, delete tracing tasks with their logs, test whether a solution is chosen or
 * documents are still in approval, and read the approval-flow account option. Nothing is cached or
 * shared between calls, so each call resolves its service again.
 */
using Ufida.T.EAP.Service;
using Ufida.T.EAP.WF.DTO;
using Ufida.T.EAP.WF.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.VoucherSetting.Interface;

namespace Lanmeria.EAP.RWS.UIP.UA.VoucherTypeSetting
{
    /// <summary>
    /// WF.第二版实现类中调用的通用静态方法
    /// </summary>
    internal static class WFSelfStaticService
    {
        /// <summary>
        /// 获取权限方案
        /// </summary>
        /// <param name="bizCode">单据设置的编码</param>
        /// <returns></returns>
        public static WFSolution GetWFSolution(string bizCode)
        {
            // GetNoEmailUserNames treats a null result as no solution and skips that row.
            return (ServiceFactory.getService() as IWFSolutionService).GetWFSolutionByBizCode(bizCode);
        }

        /// <summary>
        /// 删除追溯任务和追溯任务执行日志
        /// </summary>
        /// <param name="bizCode">单据设置的编码</param>
        /// <returns></returns>
        public static void DeleteTaskAndAuditLogs(string bizCode)
        {
            (ServiceFactory.getService() as IWFAuditService).DeleteTaskAndAuditLogs(bizCode);
        }

        /// <summary>
        /// 判断单据设置是否选择了权限方案
        /// </summary>
        /// <param name="bizCode">单据设置的编码</param>
        /// <returns></returns>
        public static bool CheckHasWFSolution(string bizCode)
        {
            // Asks only whether a solution is chosen, without loading it as GetWFSolution does.
            return (ServiceFactory.getService() as IWFSolutionService).CheckHasWFSolution(bizCode);
        }

        /// <summary>
        /// 是否存在审批中的业务单据
        /// </summary>
        /// <param name="bizCode">单据设置的编码</param>
        /// <returns></returns>
        public static bool CheckHasInProcess(string bizCode)
        {
            return (ServiceFactory.getService() as IWFAuditService).CheckHasInProcess(bizCode);
        }

        /// <summary>
        /// 获取审批流账套选项的值
        /// </summary>
        /// <returns></returns>
        public static string GetHasEnableWorkFlow()
        {
            // Reads the App_lanmeria_ApprovalFlow option typed as string; the as cast gives null
            // when the returned value is not a string.
            return (ServiceFactory.getService() as IAccountOptionService).GetAccValue(typeof(string), "App_lanmeria_ApprovalFlow") as string;
        }
    }
}
